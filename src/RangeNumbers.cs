/// <summary>
/// A range to draw random numbers from: MinRange and MaxRange for whole numbers, MinRangef and
/// MaxRangef for speeds and delays.
/// </summary>
public class RangeNumbers {
	public int MinRange;
	public int MaxRange;
	public float MinRangef;
	public float MaxRangef;

	public RangeNumbers(int minRange, int maxRange) {
		MinRange = minRange;
		MaxRange = maxRange;
	}

	public RangeNumbers(float minRangef, float maxRangef) {
		MinRangef = minRangef;
		MaxRangef = maxRangef;
	}
}
