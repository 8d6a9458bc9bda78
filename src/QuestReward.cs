/*
 * Parses the reward text of a quest row into reward types and string arguments. Entries are
 * separated by '*', and each is wrapped in one character on both sides, with comma-separated parts
 * inside. The first part names the RewardType, matched regardless of case.
 */
using System.Collections.Generic;

public class QuestReward { 

    private static char[] _argSeparator = new char[] { ',' };
    private static char[] _listSeparator = new char[] { '*' };

    public QuestReward () {
    }

    public RewardType Reward {
        get;
        private set;
    }

    public List<string> Args {
        get;
        private set;
    }

    public static List<QuestReward> ParseQuestRewardList(string source) {
        if (string.IsNullOrEmpty(source) || source.Equals("none", System.StringComparison.InvariantCultureIgnoreCase)) {
            return new List<QuestReward>();
        }

        var list = new List<QuestReward>();
        var entries = source.Split(_listSeparator, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var item in entries) {
            list.Add(ParseQuestReward(item));
        }
        return list;
    }

    public static QuestReward ParseQuestReward(string source) {
        // Drops the first and last characters without checking them. For '(food,5)' this leaves
        // 'food,5', which gives Food with Args ['5'].
        source = source.Substring(1, source.Length - 2);
        var values = source.Split(_argSeparator, System.StringSplitOptions.RemoveEmptyEntries);
        if (string.IsNullOrEmpty(source) || values.Length < 1) {
            return null;
        }

        var reward = new QuestReward();
        // Enum.Parse throws on an unknown name, which stops the whole list from parsing.
        reward.Reward               = (RewardType) System.Enum.Parse(typeof(RewardType), values[0], true);
        reward.Args                 = new List<string>();

        // Every part after the type is kept as a raw string.
        for (int i = 1; i < values.Length; i++)
        {
            reward.Args.Add (values [i]);
        }
    

        return reward;
    }

    public enum RewardType {
        Bullets,
		Food, 

        Unit,
        Experience, SetReputation, AddReputation,
    }
}
