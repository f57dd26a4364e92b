using Newtonsoft.Json;

/// <summary>
/// A wrapped int object that value which is always within a specified range.
/// Accessing the Value property will return the wrapped int value.
/// Modifying the Value property will always make sure the internal value is in range.
/// 
/// Compatible with Newton serialization libary.
/// </summary>
[JsonObject]
public class WrappedInt
{
	[JsonProperty]
	private int m_Value;
	[JsonProperty]
	private int m_MinLimit;
	[JsonProperty]
	private int m_MaxLimit = int.MaxValue;

	public WrappedInt() { }

	/// <summary>
	/// Constructor that ensures the internal value is in range.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="minLimit"></param>
	/// <param name="maxLimit"></param>
	[JsonConstructor]
    public WrappedInt(int value, int minLimit, int maxLimit)
	{
		// The limits must be set before Value, because the setter wraps against them.
		MinLimit = minLimit;
		MaxLimit = maxLimit;
		// 0/0 limits are treated as unbounded. A zero-width range would make the modulo divide by
		// zero.
		if (MinLimit == 0 && MaxLimit == 0)
		{
			MaxLimit = int.MaxValue;
		}

		Value = value;
	}

	/// <summary>
	/// The int value wrapped between MinLimit and MaxLimit.
	/// </summary>
	[JsonIgnore]
	public int Value
	{
		get { return m_Value; }
		set 
		{
			if (value < m_MinLimit)
			{
				// Below the minimum, the value wraps down from the maximum. With min 0 and max 10,
				// -3 becomes 7.
				m_Value = m_MinLimit + (m_MaxLimit - m_MinLimit - (m_MinLimit - value) % (m_MaxLimit - m_MinLimit)) % (m_MaxLimit - m_MinLimit);
			}
			else
			{
				// Min is inclusive and max is exclusive. With min 0 and max 10, 12 becomes 2 and
				// 10 becomes 0.
				m_Value = m_MinLimit + (value - m_MinLimit) % (m_MaxLimit - m_MinLimit);
			}
		}
	}
	
	/// <summary>
	/// The minimum limit that the int can be.
	/// </summary>
	[JsonIgnore]
	public int MinLimit
	{
		get { return m_MinLimit; }
		// Changing a limit does not rewrap the stored value.
		set { m_MinLimit = value; }
	}
	
	/// <summary>
	/// The maximum limit that the int can be.
	/// </summary>
	[JsonIgnore]
	public int MaxLimit
	{
		get { return m_MaxLimit; }
		set { m_MaxLimit = value; }
	}

	/// <summary>
	/// Returns a new instance and leaves w1 unchanged. A WrappedInt(8, 0, 10) plus 5 gives 3.
	/// </summary>
	public static WrappedInt operator +(WrappedInt w1, int other) 
	{
		return (new WrappedInt(w1.Value + other, w1.MinLimit, w1.MaxLimit));
	}

	public static WrappedInt operator -(WrappedInt w1, int other) 
	{
		return (new WrappedInt(w1.Value - other, w1.MinLimit, w1.MaxLimit));
	}

}
