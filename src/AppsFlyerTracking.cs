using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Each method fills a string-to-string map and sends one rich event; every number and flag is
/// turned into text first. The keys are fixed per method, so Dictionary.Add never meets a duplicate
/// key.
/// </summary>
public static class AppsFlyerTracking {

	/// <summary>
	/// Tracks game achievements
	/// Send this event after a user had reached a meaningful game achievement. This message could be used to identify the users progress through the app (i.e. finished game level 3).
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_level</description>
	/// <description>Integer</description>
	/// <description>The level achieved in game</description>
	/// </item>
	/// <item>
	/// <description>af_score</description>
	/// <description>Integer</description>
	/// <description>The score achieved in game</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="score">Score.</param>
	public static void TrackLevelAchievedEvent (int level, int score)
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// int.ToString gives plain decimal text, e.g. level 3 and score 1500 become "3" and
		// "1500".
		eventValue.Add("af_level", level.ToString());
		eventValue.Add("af_score", score.ToString());
		// The event name and its keys use AppsFlyer's predefined af_ names, so the event lines up
		// with the standard level event.
		AppsFlyer.trackRichEvent ("af_level_achieved", eventValue);
	}

	/// <summary>
	/// Tracks tutorial completed
	/// Send this event when a new user finished this game's tutorial. This in-app event can be used to compare the conversion rates between users who did and didn't finish the tutorial and enable you to optimize your new user’s activation.
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_success</description>
	/// <description>Boolean</description>
	/// <description>True/False value specifying if the tutorial was actually completed (this can be useful for those developers who allowed skipping the tutorial)</description>
	/// </item>
	/// <item>
	/// <description>af_content_id</description>
	/// <description>string</description>
	/// <description>The id of the tutorial of which this message is coming from</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="success"></param>
	/// <param name="content_id"></param>
	public static void TrackTutorialCompletionEvent (bool success, string content_id) 
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// bool.ToString yields "True" or "False" with a capital first letter.
		eventValue.Add("af_success", success.ToString());
		// Calling ToString on a null content_id throws NullReferenceException before any event is
		// sent.
		eventValue.Add("af_content_id", content_id.ToString());
		AppsFlyer.trackRichEvent ("af_tutorial_completion", eventValue);
	}

	/// <summary>
	/// Tracks initiated checkout event
	/// Tracks when customer initiated checkout. 
	/// The checkout could have been to purchase any type of item, product, or service. 
	/// For example, a user might start a checkout in order to purchase something, start a subscription or to unlock content.
	/// Apply on price, content_type, content_id
	/// 
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_price</description>
	/// <description>Float</description>
	/// <description>The price associated with the event, a value larger than 0 (e.g. 199.99)</description>
	/// </item>
	/// <item>
	/// <description>af_content_type</description>
	/// <description>string</description>
	/// <description>Describes the type of content included in the message, Example: Make-up Lipstick</description>
	/// </item>
	/// <item>
	/// <description>af_content_id</description>
	/// <description>string</description>
	/// <description>An identifier for objects which are relevant to this event e.g. add to cart, purchase </description>
	/// </item>
	/// <item>
	/// <description>af_currency</description>
	/// <description>string</description>
	/// <description>Currency code (3 characters) of the price parameter’s value, Example: AUD, CAD, EUR, GBP, JPY, TWD, USD</description>
	/// </item>
	/// <item>
	/// <description>af_quantity</description>
	/// <description>Integer</description>
	/// <description>The number of items associated with the event</description>
	/// </item>
	/// <item>
	/// <description>af_payment_info_available</description>
	/// <description>string</description>
	/// <description>String indicating whether the payment information is available.</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="price"></param>
	/// <param name="content_type"></param>
	/// <param name="content_id"></param>
	/// <param name="currency"></param>
	/// <param name="quantity"></param>
	/// <param name="payment_info_available"></param>
	public static void TrackInitiatedCheckoutEvent(float price, string content_type, string content_id, string currency, int quantity, bool payment_info_available) 
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// Formatted with the invariant culture, so the decimal separator is always a dot.
		eventValue.Add("af_price", price.ToString(CultureInfo.InvariantCulture));
		// Dictionary accepts null values, so a null string is stored as given and no exception is
		// thrown here.
		eventValue.Add("af_content_type", content_type);
		eventValue.Add("af_content_id", content_id);
		eventValue.Add("af_currency", currency);
		eventValue.Add("af_quantity", quantity.ToString());
		// The flag goes out as the text "True" or "False", not as 1 or 0.
		eventValue.Add("af_payment_info_available", payment_info_available.ToString());
		AppsFlyer.trackRichEvent ("af_initiated_checkout", eventValue);
	}

	/// <summary>
	/// Tracks the purchase event
	/// Record a purchase event. 
	/// This message should be sent on every purchase event on the device. 
	/// This event needs to be sent for every purchase including both the first purchase of the app by a user and also subsequent purchases. 
	/// You can add additional message parameters to identify the purchased item (but aren’t mandatory).
	/// 
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_revenue</description>
	/// <description>Float</description>
	/// <description>The revenue associated with the event, a value larger than 0 (e.g. 199.99)</description>
	/// </item>
	/// <item>
	/// <description>af_content_type</description>
	/// <description>string</description>
	/// <description>Describes the type of content included in the message, Example: Make-up Lipstick</description>
	/// </item>
	/// <item>
	/// <description>af_content_id</description>
	/// <description>string</description>
	/// <description>An identifier for objects which are relevant to this event e.g. add to cart, purchase </description>
	/// </item>
	/// <item>
	/// <description>af_currency</description>
	/// <description>string</description>
	/// <description>Currency code (3 characters) of the price parameter’s value, Example: AUD, CAD, EUR, GBP, JPY, TWD, USD</description>
	/// </item>
	/// <item>
	/// <description>af_quantity</description>
	/// <description>integer</description>
	/// <description>Quantity determines the number of items involved in this action. By default, it will be 1</description>
	/// </item>
	/// <item>
	/// <description>af_validated</description>
	/// <description>string</description>
	/// <description>If receipt validation is active, use this flag to assess whether the purchase was authentic (via Apple / Google)  1 – Successful validation   0 – Failed validation (used with af_receipt_id, the receipt ID)</description>
	/// </item>
	/// <item>
	/// <description>af_receipt_id</description>
	/// <description>string</description>
	/// <description>If receipt validation is active, use this event to submit the receipt ID to be checked with Apple / Google</description>
	/// </item>
	/// <item>
	/// <description>af_order_id</description>
	/// <description>Long</description>
	/// <description>The store's 19-digit order number, for Google verification</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="revenue"></param>
	/// <param name="content_type"></param>
	/// <param name="content_id"></param>
	/// <param name="currency"></param>
	/// <param name="quantity"></param>
	/// <param name="validated"></param>
	/// <param name="receipt_id"></param>
	/// <param name="order_id"></param>
	public static void TrackPurchaseEvent(float revenue, string content_type, string content_id, string currency, int? quantity = null, string validated = null, string receipt_id = null, string order_id = null)
	{
		// Required fields are always sent; each optional one is added only when supplied, so
		// absent values are left out rather than sent empty.
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// Formatted with the invariant culture, so the decimal separator is always a dot.
		eventValue.Add("af_revenue", revenue.ToString(CultureInfo.InvariantCulture));
		eventValue.Add("af_content_type", content_type);
		eventValue.Add("af_content_id", content_id);
		eventValue.Add("af_currency", currency);
		if (quantity.HasValue)
		{
			// quantity.Value is read only after HasValue is true, so a null quantity never throws.
			eventValue.Add("af_quantity", quantity.Value.ToString());
		}
		// Only null is tested, so an empty string is still added under its key.
		if (validated != null)
		{
			eventValue.Add("af_validated", validated);
		}
		if (receipt_id != null)
		{
			eventValue.Add("af_receipt_id", receipt_id);
		}
		if (order_id != null)
		{
			eventValue.Add("af_order_id", order_id);
		}
		// The map holds 4 entries with no optional fields and up to 8 with all of them.
		AppsFlyer.trackRichEvent("af_purchase", eventValue);
	}

	/// <summary>
	/// Tracks the achievement unlocked.
	/// Send this event when users unlock achievements inside your game.
	/// 
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_description</description>
	/// <description>string</description>
	/// <description>Any additional descriptive info about the achievement. E.g. how many times the achievement was unlocked, which end state was achieved, etc.</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="description"></param>
	public static void TrackAchievementUnlockedEvent(string description) 
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		eventValue.Add("af_description", description);
		AppsFlyer.trackRichEvent ("af_achievement_unlocked", eventValue);
	}

	/// <summary>
	/// Tracks content view.
	/// Tracks when a user has reached a key page or destination, for example: view item, view item list, view movie list, browse category.
	/// 
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_price</description>
	/// <description>Float</description>
	/// <description>The price associated with the event, a value larger than 0 (e.g. 199.99)</description>
	/// </item>
	/// <item>
	/// <description>af_content_type</description>
	/// <description>string</description>
	/// <description>Describes the type of content included in the message, Example: Make-up Lipstick</description>
	/// </item>
	/// <item>
	/// <description>af_content_id</description>
	/// <description>string</description>
	/// <description>An identifier for objects which are relevant to this event e.g. add to cart, purchase </description>
	/// </item>
	/// <item>
	/// <description>af_currency</description>
	/// <description>string</description>
	/// <description>Currency code (3 characters) of the price parameter’s value, Example: AUD, CAD, EUR, GBP, JPY, TWD, USD</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="price"></param>
	/// <param name="content_type"></param>
	/// <param name="content_id"></param>
	/// <param name="currency"></param>
	public static void TrackContentViewEvent(float price, string content_type, string content_id, string currency)
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// Same culture rule as the checkout price applies to this value.
		eventValue.Add("af_price", price.ToString(CultureInfo.InvariantCulture));
		eventValue.Add("af_content_type", content_type);
		eventValue.Add("af_content_id", content_id);
		eventValue.Add("af_currency", currency);
		AppsFlyer.trackRichEvent ("af_content_view", eventValue);
	}

	/// <summary>
	/// Tracks the share event.
	/// 
	/// The message includes these required parameters:
	/// <list type="table">
	/// <listheader>
	/// <description>Parameter Name</description>
	/// <description>Type</description>
	/// <description>Comments</description>
	/// </listheader>
	/// <item>
	/// <description>af_description</description>
	/// <description>string</description>
	/// <description>Any additional descriptive info about what was shared.</description>
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="description"></param>
	public static void TrackShareEvent(string description)
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		eventValue.Add("af_description", description);
		AppsFlyer.trackRichEvent ("af_share", eventValue);
	}

	/// <summary>
	/// Tracks the login event
	/// Record a login event. This event should be sent on every sign in event on the device. Event needs to be sent for every sign in and also for subsequent sign ins.
	/// 
	/// </summary>
	public static void TrackLoginEvent()
	{
		// Sends the event with an empty map, carrying no parameters.
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent ("af_login", eventValue);
	}


	/// <summary>
	/// These strings are the exact event and parameter names sent to AppsFlyer; renaming them
	/// changes what gets recorded.
	/// </summary>
	public const string GACHA_EVENT = "custom_event_gacha";

	public const string PARAM_GACHA_ID = "custom_param_gacha_id";

	public const string PARAM_GACHA_BUTTON = "custom_param_gacha_button_number";

	/// <summary>
	/// Tracks the gacha event
	/// 
	/// </summary>
	public static void TrackGachaEvent(int gacha_id, int gacha_button_number)
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// Both ids go as decimal text, e.g. gacha 12 with button 3 gives "12" and "3".
		eventValue.Add(PARAM_GACHA_ID, gacha_id.ToString());
		eventValue.Add(PARAM_GACHA_BUTTON, gacha_button_number.ToString ());
		AppsFlyer.trackRichEvent (GACHA_EVENT, eventValue);
	}
}
