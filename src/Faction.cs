/// <summary>
/// The factions of the metro. Values run from 0 without gaps: a player's relations are indexed by
/// (int)Faction.
/// </summary>
public enum Faction
{
    None = 0,
    Neutral,
    Station,
    Hanse,
    Red,
    Reich,
    Arbat,
    VDNH,
    Konfederation,
    Most,
    Oktyabarskaya,
    Paveleckaya,
    Savelovskaya,
    Bauman,
    Trockist,
    State,
    Emerald,
    Science,
    Botanist,
    Printers,
    Factories,
    BanditsCross,
    BanditsHearts,
    BanditsPike,
    Mutants,
    Wild,
    Satan,
    Squirrels
}

/// <summary>
/// Relation bands: each value is the lower bound of its band on the 0..110 relation scale
/// (Player.GetRelation casts the bound). Names that share a band are aliases.
/// </summary>
public enum FactionRelation
{
    War = 0,
    Enemy = War,
    Neutral = 40,
    Good = 60,
    Opinion60 = Good,
    Friend = 100,
    Friendly = Friend,
    Friends = Friend,
    Owner = 110
}
