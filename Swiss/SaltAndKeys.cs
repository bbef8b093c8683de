namespace Swiss
{
    /// <summary>
    /// Holds three integers with no validation, so any int, including zero or negative, is stored
    /// as given. A new instance starts with all three at zero.
    /// </summary>
    public class SaltAndKeys
    {
        #region Members

        int c1;
        int c2;
        int cryptKey;

        #endregion

        #region Props

        public int C1
        {
            get { return c1; }
            set { c1 = value; }
        }

        public int C2
        {
            get { return c2; }
            set { c2 = value; }
        }

        public int CryptKey
        {
            get { return cryptKey; }
            set { cryptKey = value; }
        }
        #endregion

        #region CTors

        /// <summary>
        /// Default ctor
        /// </summary>
        public SaltAndKeys()
        {
            cryptKey = 0;
            c1 = 0;
            c2 = 0;
        }

        /// <summary>
        /// Overloaded ctor
        /// </summary>
        /// <param name="CryptKey">The encryption key used to encrypt and decrypt things</param>
        /// <param name="C1">The C1 salt</param>
        /// <param name="C2">The C2 salt</param>
        public SaltAndKeys(int CryptKey, int C1, int C2):this()
        {
            // The chained default ctor has already zeroed every field, and these assignments then
            // replace all three.
            this.cryptKey = CryptKey;
            this.c1 = C1;
            this.c2 = C2;
        }

        #endregion
    }
}
