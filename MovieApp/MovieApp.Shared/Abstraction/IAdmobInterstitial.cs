/*
 * The contract for showing an interstitial ad for a given ad unit.
 */
namespace MovieApp.Abstraction
{
    public interface IAdmobInterstitial
    {
        void Show(string adUnit);
    }
}
