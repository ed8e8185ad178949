/*
 * Read-only view of a player's statistics: session counts and lengths, purchases, days since last
 * play, percentiles, and predicted churn and spending probabilities.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
  public interface PlayerStats
  {
    float getAverageSessionLength();
    float getChurnProbability();
    int getDaysSinceLastPlayed();
    int getNumberOfPurchases();
    int getNumberOfSessions();
    float getSessionPercentile();
    float getSpendPercentile();
    float getSpendProbability();
    float getHighSpenderProbability();
    float getTotalSpendNext28Days();
  }
}
