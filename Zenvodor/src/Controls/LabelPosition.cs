namespace Zenvodor.Controls
{
    /// <summary>
    /// Where a <see cref="Slider"/> shows its value.
    /// </summary>
    public enum LabelPosition
    {
        None
    }
}
