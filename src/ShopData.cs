/// <summary>
/// One shop product: identifiers and text, paid and free quantities, purchase limit and count,
/// time-limit flag with expiry, and shop and confirmation type codes as integers.
/// </summary>
public class ShopData
{
	public string product_id { get; set; }
	public string item_name { get; set; }
	public string item_description { get; set; }

	public int num { get; set; }
	public int num_free { get; set; }
	public int buy_limit { get; set; }
	public int buy_count {get; set;}
    public int is_time_limit { get; set; }
    public int expire_time { get; set; }
	public int shop_type{get;set;}
	public int confirm_type{get;set;}

}
