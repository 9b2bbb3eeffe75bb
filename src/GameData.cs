/// <summary>
/// What the save file holds: the bought count of each upgrade, in the shop's order (Damage, Health,
/// War Flag).
/// </summary>
[System.Serializable]
public class GameData
{
    public int[] skillquantity=new int[3];
}
