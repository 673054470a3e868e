#if !UNITY_4_3
using System;
#endif
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Enum used to determine what exactly will Tweener.Toggle function do when it's called.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Tween triggering conditions.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Tween disabling conditions.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	
	/// <summary>
	/// Tween enabling conditions.
	/// </summary>
	
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay,
        IgnoreDisabledState,
	}
}
