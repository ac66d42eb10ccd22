/// <summary>
/// One present entry: subject, message, an item type string with count, id and status, and two long
/// fields, close_date and storage_limitation.
/// </summary>
public class PresentData
{
    public int id { get; set; }
    public string subject { get; set; }
    public string message { get; set; }
    public string item_type { get; set; }
    public int item_num { get; set; }
    public int item_id { get; set; }
    public int item_status { get; set; }
    public long close_date { get; set; }
    public long storage_limitation { get; set; }
}
