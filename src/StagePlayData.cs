/*
 * Holds one stage play's data; StageResultViewController sets retry before reloading the play
 * scene.
 */
using System.Collections.Generic;

public class StagePlayData
{
		public string stageID;
		public MSTfreeBean freebean;
		public int score;
		public int talkCount;
		public int rank;
		public string stageName;
		public Dictionary<string,int> scoreDic;
		public int modeID;
		public bool retry;
}
