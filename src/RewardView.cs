/*
 * Fills one quest reward slot with an icon and a label chosen by reward type, reading the
 * type-specific values from the reward's string arguments. Unit and reputation rewards use a white
 * tint, while bullets, food and experience use a black one. A reward type not listed in the switch
 * leaves the slot unchanged.
 */
using UnityEngine;

public class RewardView : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprite;

    [SerializeField]
    private UILabel _uiLabel;

    public void Initalize(QuestReward reward)
    {
        switch (reward.Reward)
        {
            case QuestReward.RewardType.Unit:
                _sprite.color = Color.white;
                // Args[0] is the key into the units database; the unit's avatar is shown with a
                // fixed "+ 1".
                UnitOriginalData data = GameCore.DataBase.Units[reward.Args[0]];
                _sprite.spriteName = data.AvatarName;
                _uiLabel.text = "+ 1";
                break;
            case QuestReward.RewardType.AddReputation:
                _sprite.color = Color.white;
                // Args[0] is parsed as a faction name, ignoring case; a name that doesn't parse
                // makes Enum.Parse throw.
                Faction factionRep = (Faction)System.Enum.Parse(typeof(Faction), reward.Args[0], true);
                _sprite.spriteName = GlobalSettings.CreateSquadFactionIconName(factionRep);
                _uiLabel.text = reward.Args[1];
                break;
            case QuestReward.RewardType.SetReputation:
                _sprite.color = Color.white;
                Faction factionSRep = (Faction)System.Enum.Parse(typeof(Faction), reward.Args[0], true);
                _sprite.spriteName = GlobalSettings.CreateSquadFactionIconName(factionSRep);
                // Args[1] is the target value, so the label shows the change from the player's
                // current relation. Current 10 and target 25 give "+15", target 5 gives "-5", and
                // equal values give "0".
                int currRep = MapCore.Map.CurrentPlayer.GetRelationValue(factionSRep);
                int newRep = int.Parse(reward.Args[1]);

                int change = newRep - currRep;

                string label = change.ToString();
                if (change > 0)
                {
                    label = "+" + label;
                }
                _uiLabel.text = label;
                break;
            case QuestReward.RewardType.Bullets:
                _sprite.color = Color.black;
                _sprite.spriteName = GlobalSettings.CreateBulletsIcon();
                // For bullets, food and experience, Args[0] is shown as the label unchanged.
                _uiLabel.text = reward.Args[0];
                break;
            case QuestReward.RewardType.Food:
                _sprite.color = Color.black;
                _sprite.spriteName = GlobalSettings.CreateFoodIcon();
                _uiLabel.text = reward.Args[0];
                break;
            case QuestReward.RewardType.Experience:
                _sprite.color = Color.black;
                _sprite.spriteName = GlobalSettings.CreateExpIcon();
                _uiLabel.text = reward.Args[0];
                break;
        }
    }
}
