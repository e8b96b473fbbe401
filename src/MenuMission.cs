/*
 * Serializable data for one map mission: description, required vehicles, reward, and optional
 * bonus task kind and value.
 */
using UnityEngine;

[System.Serializable]
public class MenuMission
{
		public enum BonusTaskType
		{
				None,
				Time,
				Caution
		}

		public string MissionDescription;
		public GarageMenu.CarType[] needCarType;
		public int Reward;
		public bool HaveBonusTarget;
		public string BonusMissionDescription;
		public BonusTaskType bonusTaskType;
		public int BonusTaskContent;
}
