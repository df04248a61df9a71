/// <summary>
/// Shop product; the value is the product id.
/// </summary>
public enum ProductCode
{
}
