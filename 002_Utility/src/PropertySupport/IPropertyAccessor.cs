namespace Utility.PropertySupport
{
    /// <summary>
    /// Lets a class hand out its property values by name without reflection.
    /// </summary>
    public interface IPropertyAccessor
    {
        object GetValue(string propertyName);
    }
}
