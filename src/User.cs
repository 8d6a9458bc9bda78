/*
 * Unity-serializable user record. SerializeField lets the serializer keep the private id, login,
 * coin and banknote counts and squads.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class User
{
    [SerializeField]
    private string id;

    [SerializeField]
    private string login;

    [SerializeField]
    private int coins;
    [SerializeField]
    private int banknotes;

    [SerializeField]
    private Squad[] squads;

    [SerializeField]
    public List<UnitXMLData> units = new List<UnitXMLData>();
}
