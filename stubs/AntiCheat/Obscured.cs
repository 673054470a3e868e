// Stand-in for the anti-cheat package's obscured types: the value is kept XOR-ed with a random
// key in memory and converts to and from int and bool as the game uses it.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static readonly System.Random Keys = new System.Random();
        int Key, Hidden;
        ObscuredInt(int value) { Key = Keys.Next(1, int.MaxValue); Hidden = value ^ Key; }
        int Value { get { return Hidden ^ Key; } }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }
        public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.Value + 1); }
        public override string ToString() { return Value.ToString(); }
    }

    public struct ObscuredBool
    {
        static readonly System.Random Keys = new System.Random();
        byte Key, Hidden;
        ObscuredBool(bool value) { Key = (byte)Keys.Next(1, 255); Hidden = (byte)((value ? 1 : 0) ^ Key); }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return (value.Hidden ^ value.Key) == 1; }
        public override string ToString() { return ((bool)this).ToString(); }
    }
}

namespace CodeStage.AntiCheat.Storage
{
    /// <summary>The package's obscured PlayerPrefs; the game only names its namespace.</summary>
    public static class ObscuredPrefs { }
}
