/*
 * Groups one run's tallies into a single value: eleven Score_* counters and four Coin_* counters,
 * all ints. ToString renders them as one bracketed line through a StringBuilder, with a score
 * group and a coin group, each wrapped in parentheses and labelled with short tags such as ss-,
 * gc- and fever-.
 */
using UnityEngine;
using System.Text;


namespace SelveLin
{
    /// <summary>
    /// As a struct it is copied on assignment and when passed by value, so changing a copy leaves
    /// the original untouched; a default instance has every counter at 0.
    /// </summary>
    public struct BaseScoreAndGoldInfo
    {
        public int Score_SilverStar;
        public int Score_GoldStar;
        public int Score_RainbowStar;
        public int Score_Heart;
        public int Score_SilverCoin;
        public int Score_GoldCoin;
        public int Score_RainbowCoin;
        public int Score_RollCave;
        public int Score_MaxCombo;
        public int Score_PhysicsDamage;
        public int Score_FeverTile;

        public int Coin_SilverCoin;
        public int Coin_GoldCoin;
        public int Coin_RainbowCoin;
        public int Coin_FeverTile;

        /// <summary>
        /// With Score_SilverStar 3 and every other counter 0, the output begins "[&lt;BaseScore&gt;
        /// (Score : ss-3, gs-0" and ends "fever-0)]". Score_RollCave has no tag in this output.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("[<BaseScore> (Score : ss-");
            strBuilder.Append(Score_SilverStar.ToString());
            strBuilder.Append(", gs-");
            strBuilder.Append(Score_GoldStar.ToString());
            strBuilder.Append(", rs-");
            strBuilder.Append(Score_RainbowStar.ToString());
            strBuilder.Append(", Heart-");
            strBuilder.Append(Score_Heart.ToString());
            strBuilder.Append(", sc-");
            strBuilder.Append(Score_SilverCoin.ToString());
            strBuilder.Append(", gc-");
            strBuilder.Append(Score_GoldCoin.ToString());
            strBuilder.Append(", rc-");
            strBuilder.Append(Score_RainbowCoin.ToString());
            strBuilder.Append(", maxC-");
            strBuilder.Append(Score_MaxCombo.ToString());
            strBuilder.Append(", physicsD-");
            strBuilder.Append(Score_PhysicsDamage.ToString());
            strBuilder.Append(", fever-");
            strBuilder.Append(Score_FeverTile.ToString());
            strBuilder.Append(") (Coin : sc-");
            strBuilder.Append(Coin_SilverCoin.ToString());
            strBuilder.Append(", gc-");
            strBuilder.Append(Coin_GoldCoin.ToString());
            strBuilder.Append(", rc-");
            strBuilder.Append(Coin_RainbowCoin.ToString());
            strBuilder.Append(", fever-");
            strBuilder.Append(Coin_FeverTile.ToString());
            strBuilder.Append(")]");

            return strBuilder.ToString();
        }
    }
}
