/*
 * Turns a carrier name into a carrier number from 1 to 4. One lookup takes the Japanese display
 * names and the other the uppercase romanized names; any other text, or null, gives 0.
 */
namespace App
{

    /// <summary>
    /// 配送会社名のマッピングを定義する構造体
    /// </summary>
    public class ShipNm
    {
        public const string Yamato = "YAMATO";
        public const string Jp = "JP";
        public const string Sbs = "SBS";
        public const string Seino = "SEINO";
        public const string JaYamato = "ヤマト";
        public const string JaJp = "JP";
        public const string JaSbs = "SBS";
        public const string JaSeino = "西濃";

        /// <summary>
        /// JaJp and JaSbs equal Jp and Sbs, so "JP" and "SBS" give 2 and 3 in either method.
        /// </summary>
        public static int GetShipNo(string shipNm)
        {
            int retVal = 0;
            switch (shipNm)
            {
                case JaYamato:
                    retVal = 1;
                    break;
                case JaJp:
                    retVal = 2;
                    break;
                case JaSbs:
                    retVal = 3;
                    break;
                case JaSeino:
                    retVal = 4;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "Yamato" gives 0 here, and only "YAMATO" gives 1.
        /// </summary>
        public static int GetShipNoEn(string shipNmEn)
        {
            int retVal = 0;
            switch (shipNmEn)
            {
                case Yamato:
                    retVal = 1;
                    break;
                case Jp:
                    retVal = 2;
                    break;
                case Sbs:
                    retVal = 3;
                    break;
                case Seino:
                    retVal = 4;
                    break;
            }
            return retVal;
        }

    }
}
