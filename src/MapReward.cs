/*
 * Describes one map reward: a map id string, a diamond count, a probability and a list of
 * RewardItem entries. ServerData and UploadResult hold values of this type.
 */
using System.Collections.Generic;

public class MapReward
{
        private string MapId;
        private uint Diamonds;
        /// <summary>
        /// A plain int with no range check, so its scale is whatever the sender used.
        /// </summary>
        private int Probability;
 	 	private List<RewardItem> RewardItems;

        public string mapId {
            get { return MapId; }
            set { MapId = value; }
        }

        public uint diamonds {
            get { return Diamonds; }
            set { Diamonds = value; }
        }

        public int probability {
            get { return Probability; }
            set { Probability = value; }
        }

	public List<RewardItem> rewardItems {
		get { return RewardItems; }
		set { RewardItems = value; }
	}
}
