/// <summary>
/// Branch chapter progress. Both fields start at -1, the value a branch win resets them to.
/// </summary>
public class SaveBranchCapterClass
{
    public int PointI = -1;
    public int LevelI = -1;//pointI = -1 时候没有意义
}
