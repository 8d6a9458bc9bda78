using System;
using System.Globalization;

/// <summary>
/// A number from a table cell: a fixed number ("5", "0.5"), or a range ("3~7") that gives a new
/// random value inside it on each read. MaximumValue is the largest value it can give.
/// </summary>
public abstract class ValuePicker
{
    private const char RangeSeparator = '~';

    public abstract float Value { get; }
    public abstract float MaximumValue { get; }

    public static ValuePicker Parse(string source)
    {
        var parts = source.Trim().Split(RangeSeparator);
        if (parts.Length == 2)
        {
            return new RangeValuePicker(ParseNumber(parts[0]), ParseNumber(parts[1]));
        }
        return new NumericValuePicker { NumericValue = ParseNumber(parts[0]) };
    }

    private static float ParseNumber(string source)
    {
        return float.Parse(source.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}

public class NumericValuePicker : ValuePicker
{
    public float NumericValue;

    public override float Value
    {
        get { return NumericValue; }
    }

    public override float MaximumValue
    {
        get { return NumericValue; }
    }
}

public class RangeValuePicker : ValuePicker
{
    private readonly float _minimum;
    private readonly float _maximum;

    public RangeValuePicker(float minimum, float maximum)
    {
        _minimum = minimum;
        _maximum = maximum;
    }

    public override float Value
    {
        get { return RuntimeVariables.RandomDecimal(_minimum, _maximum); }
    }

    public override float MaximumValue
    {
        get { return _maximum; }
    }
}
