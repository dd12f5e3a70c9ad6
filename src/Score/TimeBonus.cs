/*
 * Tracks a bonus time pool that gameplay adds to and drains down to a floor of zero, and converts
 * it to points at 500 per unit, truncated. Resetting a level moves the current total into the
 * last-level value before zeroing it.
 */
namespace Obnelio.ToadsWorld.Score
{
    public class TimeBonus
    {
        private float _lastLevelBonusTime;
        private float _totalBonusTime;

        public void Reset()
        {
            ResetLevelBonusTime();
            // Full reset zeroes both values: the level reset first copies the total into
            // last-level time, which this line then clears.
            this._lastLevelBonusTime = 0;

        }

        public void ResetLevelBonusTime()
        {
            this._lastLevelBonusTime = _totalBonusTime;
            this._totalBonusTime = 0;
        }

        public void SetTotalBonusTime(float totalBonusTime)
        {
            this._totalBonusTime = totalBonusTime;
        }

        public float GetTotalBonusTime()
        {
            return _totalBonusTime;
        }

        public float GetLastLevelBonusTime()
        {
            return _lastLevelBonusTime;
        }

        public void AddLevelTime(float levelTime)
        {
            _totalBonusTime += levelTime;
        }

        public void DecreaseBonusTime(float deltaTime)
        {
            _totalBonusTime -= deltaTime;
            if( _totalBonusTime < 0 )
            {
                _totalBonusTime = 0;
            }
        }

        public int GetTimeBonusScore()
        {
            return ConvertTimeBonusToScore(_totalBonusTime);
        }

        public int ConvertTimeBonusToScore(float timeBonus)
        {
            // Truncates toward zero: 1.25 gives 625 and 0.0019 gives 0.
            return (int)( timeBonus * 500 );
        }
    }
}
