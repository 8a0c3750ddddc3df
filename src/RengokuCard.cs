namespace AnimeCrossoverClash
{
    /// <summary>
    /// Info reads RengokuHero.Data, so that hero must declare Data.
    /// </summary>
    public class RengokuCard : HeroCard<RengokuHero>
    {
        protected override HeroInfo Info => RengokuHero.Data;
    }
}
