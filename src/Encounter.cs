/// <summary>
/// Something a squad can meet at a map point (Map.EncounterCheck decides when).
/// </summary>
[System.Serializable]
public class Encounter
{
    public string SysName;
}
