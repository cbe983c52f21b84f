// Stands in for Anti-Cheat Toolkit's ObscuredInt: an int kept as it is.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// In Anti-Cheat Toolkit, ObscuredInt keeps its number encrypted with a key and can report a
    /// value changed in memory. This stub has no key, no encryption and no detection; its only
    /// members are these conversions, ++ and ToString.
    /// </summary>
    public struct ObscuredInt
    {
        private int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public static ObscuredInt operator ++(ObscuredInt obscured)
        {
            return new ObscuredInt(obscured.value + 1);
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(string format)
        {
            return value.ToString(format);
        }
    }
}
