namespace VELDANIA.Ship
{
    /// <summary>
    /// Main ships of the second pack, whose cards the boss event gives. The value is the ship's
    /// main-ship index, as CardShipManager takes it; Raider is the same ship as
    /// VELDANIA.Key.EnumSpaceship.Raider.
    /// </summary>
    public enum WarShip
    {
        Saber_Pack2 = 7,
        Infender_Pack2 = 8,
        Raider_Pack2 = 9
    }
}
