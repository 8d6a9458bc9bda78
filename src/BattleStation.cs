/*
 * Hands this station's spawn point to the scene's BattleFieldView on Awake, if one exists.
 */
using UnityEngine;

    public class BattleStation : MonoBehaviour {     
        public EchelonPosition SpawnPoint;
        public void Awake()
        {
            var battleField = (BattleFieldView)FindObjectOfType(typeof(BattleFieldView));
            if (battleField != null) {
                battleField.PushSpawnPosition(SpawnPoint);
            }
        }
    }
