/*
 * Orders MainMissionData values for sorting. Entries without a reward come before reward entries.
 * Within each group, a completed entry comes before an incomplete one, and when completion matches
 * the higher category comes first. Equal categories compare as 0 whatever the completion state.
 */
using System.Collections;
using System.Collections.Generic;

public class QuestItemCompare : IComparer<MainMissionData>
{
	public int Compare(MainMissionData a, MainMissionData b)
	{
		if (a.isReward && b.isReward) {
			// Example: a.category 3 and b.category 1, with a incomplete and b complete, returns 1,
			// so b sorts first. The same pair with both complete returns -1.
			if (a.category > b.category) {
				if (!a.isComplete && b.isComplete) {
					return 1;
				}

				return -1;
			} else if (a.category < b.category) {
				if (a.isComplete && !b.isComplete) {
					return -1;
				}

				return 1;
			}
		}

		if (a.isReward && !b.isReward) {
			return 1;
		} else if (!a.isReward && b.isReward) {
			return -1;
		} else if (!a.isReward && !b.isReward) {
			if (a.category > b.category) {
				if (!a.isComplete && b.isComplete) {
					return 1;
				} else if (a.isComplete && !b.isComplete) {
					return -1;
				}

				return 1;
			} else if (a.category < b.category) {
				if (a.isComplete && !b.isComplete) {
					return -1;
				} else if (!a.isComplete && b.isComplete) {
					return 1;
				}

				return -1;
			}
		}

		return 0;
	}
}
