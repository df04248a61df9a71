/// <summary>
/// One shop product from the server; a price of -1 means the product has no such price.
/// </summary>
public class Product
{
	public string product_id;
	public string title;
	public string description;
	public int price_diamond;
	public int price_coin;
	public float price_cash;
}
