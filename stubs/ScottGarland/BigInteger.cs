// Stand-in for ScottGarland's BigInteger (the game only imports the namespace): arbitrary-size integers on System.Numerics.
namespace ScottGarland
{
    public struct BigInteger
    {
        readonly System.Numerics.BigInteger value;
        public BigInteger(long value) { this.value = value; }
        BigInteger(System.Numerics.BigInteger value) { this.value = value; }
        public static BigInteger Parse(string s) => new BigInteger(System.Numerics.BigInteger.Parse(s));
        public static BigInteger operator +(BigInteger a, BigInteger b) => new BigInteger(a.value + b.value);
        public static BigInteger operator *(BigInteger a, BigInteger b) => new BigInteger(a.value * b.value);
        public override string ToString() => value.ToString();
    }
}
