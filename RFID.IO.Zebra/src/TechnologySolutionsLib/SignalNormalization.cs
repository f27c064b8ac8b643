namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    /// <summary>
    /// Places an RSSI on 0..100 within the weakest..strongest range seen since the last Reset; the
    /// first value, or one equal to both ends, gives 100.
    /// </summary>
    public class SignalNormalization : ISignalNormalization
    {
        int? _weakest;
        int? _strongest;

        public void Reset()
        {
            _weakest = _strongest = null;
        }

        public double Normalize(int? rssi)
        {
            int value = rssi.Value;
            _weakest = _weakest < value ? _weakest : value;
            _strongest = _strongest > value ? _strongest : value;

            return _strongest == _weakest ? 100 : 100.0 * (value - _weakest.Value) / (_strongest.Value - _weakest.Value);
        }
    }
}
