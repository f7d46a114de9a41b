namespace VELDANIA.Key
{
    /// <summary>
    /// Main ships by name. The value is the ship's index: its card count key ("cardmainship" plus
    /// the index), its MainShip/mainship{index} data and its sprites.
    /// </summary>
    public enum EnumSpaceship
    {
        Skull,
        Hawk,
        Hurricane,
        Tanker,
        Mosquito,
        Ravager,
        Kame,
        Firefly,
        RavagerV2,
        Raider
    }
}
