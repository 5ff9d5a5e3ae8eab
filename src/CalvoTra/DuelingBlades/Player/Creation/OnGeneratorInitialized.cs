/*
 * Callback receiving a BaseCharacterGenerator once it has been initialized.
 */
namespace CalvoTra.DuelingBlades.Player.Creation
{
    public delegate void OnGeneratorInitialized(BaseCharacterGenerator generator);
}
