/*
 * Carries the outcome of one map run: chapter, level, type, result, stars, earned coins and
 * diamonds, revive stones, best score and a mission array. NetManager.uploadMapResult serializes
 * it with LitJson and posts it to the map result path. Every value is a get/set property over a
 * private field with no checks, so the caller fills each one before upload, and anything left
 * unset is sent with its default value.
 */
using UnityEngine;

public class MapUpload {
        private uint GroupId;
        private uint PlayerId;
        private int Chapter;
        private int MapLevel;
        private int MapType;
        private int Result;
        private int Star;
        /// <summary>
        /// Coins and diamonds are uint, so only non-negative amounts fit, while reviveStone below
        /// is a signed int.
        /// </summary>
        private uint Coins;
        private uint Diamonds;
        private int ReviveStone;
        private uint BestScore;
        /// <summary>
        /// Null unless set; Section.mission has the same int[] shape.
        /// </summary>
        private int[] Mission;

        public uint groupId {
            get { return GroupId; }
            set { GroupId = value; }
        }

        public uint playerId {
            get { return PlayerId; }
            set { PlayerId = value; }
        }

        public int chapter {
            get { return Chapter; }
            set { Chapter = value; }
        }

        public int mapLevel {
            get { return MapLevel; }
            set { MapLevel = value; }
        }

        public int mapType {
            get { return MapType; }
            set { MapType = value; }
        }

        public int result {
            get { return Result; }
            set { Result = value; }
        }

        public int star {
            get { return Star; }
            set { Star = value; }
        }

        public uint coins {
            get { return Coins; }
            set { Coins = value; }
        }

        public uint diamonds {
            get { return Diamonds; }
            set { Diamonds = value; }
        }

	public int reviveStone {
		get { return ReviveStone; }
		set { ReviveStone = value; }
	}

	public uint bestScore {
		get { return BestScore; }
		set { BestScore = value; }
	}

	public int[] mission {
		get { return Mission;} 
		set { Mission = value; }
	}
}
