/*
 * Shows the outcome of a finished battle and applies rewards when the window is closed. Initialize
 * sorts the two squads into player and enemy views by which one is human, pushes each side's
 * casualties and leveled units into its formation, and marks the winner; a human win starts the
 * bullet and mushroom count-up coroutines and allows an ad. OnCloseButtonClick, also triggered by
 * Escape in Update, grants the win bonus, shows the ad, sets the tutorial flag in campaign 1,
 * switches the music and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResultWindowNGUI : BaseInterface
{
    [SerializeField]
    private SquadFormationGUI _playerFormation;
    [SerializeField]
    private SquadFormationGUI _enemyFormation;
    [SerializeField]
    private UILabel _victoryLabel;

	public GameObject ButtonWin;
	public GameObject ButtonDefeat;

    private Squad _playerSquad;
    private Squad _enemySquad;
    /// <summary>
    /// Set in Initialize; OnCloseButtonClick calls MapCore.Map.SetWinBonus only when it is true.
    /// </summary>
    private bool playerwin;
	public GameObject backbutton;
	public UILabel PlusBulletsLabel;
	public UILabel PlusMushroomsLabel;
    /// <summary>
    /// Running totals shown on the labels; they start at zero and end at the per-match count.
    /// </summary>
    private int plusbullersint;
    private int plusmushroomsint;
    private bool canshowad = false;

    public BattleResultWindowNGUI()
    { }

    /// <summary>
    /// Counts the label up from zero to BattleController.bulletaformatch after a 0.7 s pause, one
    /// step per tick. The step delay is 0.1 s times 12 divided by the count in integer math: 4
    /// bullets give 3 and 0.3 s, 5 give 2 and 0.2 s, more than 12 give 0 s. Nothing runs when the
    /// count is zero or less.
    /// </summary>
    IEnumerator CountUpBullets()
    {
	if(BattleController.bulletaformatch>0){
    PlusBulletsLabel.color = Color.green;
    var koef = 12/BattleController.bulletaformatch;
    var time = 0.1f*koef;
    yield return new WaitForSeconds(0.7f);
    for(int i = 0; i < BattleController.bulletaformatch; i++) 
        {
            plusbullersint+=1;
            PlusBulletsLabel.text="+"+plusbullersint.ToString();
           yield return new WaitForSeconds(time);
        }
}
    }
        /// <summary>
        /// Same count-up as CountUpBullets, for mushrooms.
        /// </summary>
        IEnumerator CountUpMushrooms()
    {
	if(BattleController.mushroomsformatch>0){
    var koef = 12/BattleController.mushroomsformatch;
    PlusMushroomsLabel.color = Color.green;
    var time = 0.1f*koef;
     yield return new WaitForSeconds(0.7f);
    for(int i = 0; i < BattleController.mushroomsformatch; i++) 
        {
            plusmushroomsint+=1;
            PlusMushroomsLabel.text="+"+plusmushroomsint.ToString();
            yield return new WaitForSeconds(time);
        }
    }
    }

	public void Initialize(CombatInformation combatInformation, Squad attackerSquad, Squad defenderSquad, ExpierenceData attackerExp, ExpierenceData defenderExp, List<UnitData> attackerCasaulties, List<UnitData> defenderCasulties)
    {
        // The human side is always shown as the player; the same test routes the casualty,
        // level-up and XP data below.
        _playerSquad = attackerSquad.Player.IsHuman ? attackerSquad : defenderSquad;
        _enemySquad = attackerSquad.Player.IsHuman ? defenderSquad : attackerSquad;

        _playerFormation.Initialize(_playerSquad, false);
        _enemyFormation.Initialize(_enemySquad, false);

        _playerFormation.ForcePushAdditionalData(attackerSquad.Player.IsHuman ? attackerCasaulties : defenderCasulties, attackerSquad.Player.IsHuman ? attackerExp.LeveledUnits : defenderExp.LeveledUnits);
        _enemyFormation.ForcePushAdditionalData(attackerSquad.Player.IsHuman ? defenderCasulties : attackerCasaulties, attackerSquad.Player.IsHuman ? defenderExp.LeveledUnits : attackerExp.LeveledUnits);

        // A human winner gives the player view the XP increase and the enemy view the dead effect;
        // a human loss does the reverse.
        Squad winnerSquad = combatInformation.VictotyInfo.AttackerIsWinner ? attackerSquad : defenderSquad;


        if (winnerSquad.Player.IsHuman)
        {
            playerwin = true;
            StartCoroutine(CountUpBullets());
            StartCoroutine(CountUpMushrooms());
            MapCore.Map.playerwinbattle = true;
			ButtonWin.SetActive(true);
			ButtonDefeat.SetActive(false);
            _playerFormation.ShowExpIncrease(attackerSquad.Player.IsHuman ? attackerExp.OverAllXp : defenderExp.OverAllXp);
            _enemyFormation.ShowDeadEffect();
            canshowad = true;
        }
        else
        {
            playerwin = false;
            canshowad = false;
			ButtonWin.SetActive(false);
			ButtonDefeat.SetActive(true);
            _enemyFormation.ShowExpIncrease(attackerSquad.Player.IsHuman ? defenderExp.OverAllXp : attackerExp.OverAllXp);
            _playerFormation.ShowDeadEffect();
        }

        _victoryLabel.text = winnerSquad.Player.IsHuman ? GlobalSettings.Localization.LocalizeString("battle-result-victory")
            : GlobalSettings.Localization.LocalizeString("battle-result-defeat");
        _victoryLabel.color = winnerSquad.Player.IsHuman ? MapCore.MapColorPalette.InterfaceColors.ResourcePositive
            : MapCore.MapColorPalette.InterfaceColors.ResourceNegative;
    }

    public void OnCloseButtonClick()
    {
        if(playerwin)
        {
            MapCore.Map.SetWinBonus();
        }
        if (canshowad)
        {
            StartCoroutine(ShowAd());
        }
        // In campaign 1 the tutorial flag is set on every close, whatever the result.
        if (MenuLoader.CampaignIndex==1)
        {
            GlobalTutorial.step9softlock = true;
        }
		Persistant.Music.Play(MusicType.Global);
		
		StartCoroutine(Close());
    }
	
	
	IEnumerator ShowAd()
	{
				AdController.ShowAd(); 

        // Nothing follows the wait, so it only keeps the coroutine running for 2 seconds after the
        // ad call.
        yield return new WaitForSeconds(2.0f); 
	}
	

    public override void OnButtonBackPush()
    {
    }
    /// <summary>
    /// Escape acts like the close button.
    /// </summary>
    void Update(){
    if (Input.GetKeyDown(KeyCode.Escape)){
        OnCloseButtonClick();
    }
   
    }
}
