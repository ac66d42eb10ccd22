/*
 * Filters, searches and orders a list of CardStatus entries according to one shared, static
 * SortDetail. UI code edits the "front" settings through the SetX methods and reads them back
 * through the getters. It then either discards the edits with DataUpdate(true) or lets Sort commit
 * them with DataUpdate(false). Sort passes the cards through keyword matching, then the rarity
 * flags, then the cost flags, then a comparer chosen by the active state and order, and reverses
 * the result for descending order. Each flag list is indexed by the integer value of its enum, so
 * an enum and its list must stay the same length.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SortManager {
	/// <summary>
	/// All through Filter6Over index SortDataContainer.filter, and Count (6) sizes that list; None
	/// and Count are rejected by the setters and getters.
	/// </summary>
	public enum Filter {
		None = -1,
		All,
		Filter2Below,
		Filter3,
		Filter4,
		Filter5,
		Filter6Over,
		Count
	};

	/// <summary>
	/// AllRare through FilterRare5 index filterRare, sized by Count (5); FilterRare2 matches rare
	/// at most 1 and each later value matches one below its own number, so FilterRare5 matches rare
	/// 4.
	/// </summary>
	public enum FilterRare {
		None = -1,
		AllRare,
		FilterRare2,
		FilterRare3,
		FilterRare4,
		FilterRare5,
		Count
	};

	/// <summary>
	/// StateReset and SetState leave exactly one State flag true; Sort checks them in declaration
	/// order and uses the first true one.
	/// </summary>
	public enum State {
		None = -1,
		Rare,
		Time,
		Level,
		Atk,
		Def,
		Cost,
		Count
	};

	/// <summary>
	/// Ascend is index 0 and Descend index 1 of the order list, and SetOrder keeps exactly one of
	/// them true.
	/// </summary>
	public enum Order {
		None = -1,
		Ascend,
		Descend,
		Count
	};

	/// <summary>Get時の整理を担う実体</summary>
	public static SortDetail sortDetail = new SortDetail();

	#region Sort内記述用関数
	/// <summary>Rare昇順サーチ</summary>
	private static int CompareByRarePatternA (CardStatus a, CardStatus b) {
		// The A comparers order by their key ascending, then cost ascending, then cardId
		// ascending; Sort uses them for Order.Ascend and does not reverse afterwards.
		if ((a.rare - b.rare) != 0) return (a.rare - b.rare);
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		return (a.cardId - b.cardId);
	}

	/// <summary>Rare降順サーチ</summary>
	private static int CompareByRarePatternD (CardStatus a, CardStatus b) {
		// The D comparers keep the key ascending but flip the tie-breakers, because Sort reverses
		// the list for Order.Descend: cards (rare 3, cost 2), (rare 3, cost 4) and (rare 1) sort
		// to rare 1, (3,4), (3,2), and the reversal gives (3,2), (3,4), rare 1, so ties still end
		// with lower cost first.
		if ((a.rare - b.rare) != 0) return (a.rare - b.rare);
		if ((b.cost - a.cost) != 0) return (b.cost - a.cost);
		return (b.cardId - a.cardId);
	}

	/// <summary>Time昇順サーチ</summary>
	private static int CompareByTimePatternA (CardStatus a, CardStatus b) {
		if ((a.index - b.index) != 0) return (a.index - b.index);
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		return (a.cardId - b.cardId);
	}

	/// <summary>Time降順サーチ</summary>
	private static int CompareByTimePatternD (CardStatus a, CardStatus b) {
		if ((a.index - b.index) != 0) return (a.index - b.index);
		if ((b.cost - a.cost) != 0) return (b.cost - a.cost);
		return (b.cardId - a.cardId);
	}

	/// <summary>Level昇順サーチ</summary>
	private static int CompareByLevelPatternA (CardStatus a, CardStatus b) {
		if ((a.lv - b.lv) != 0) return (a.lv - b.lv);
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		return (a.cardId - b.cardId);
	}

	/// <summary>Level降順サーチ</summary>
	private static int CompareByLevelPatternD (CardStatus a, CardStatus b) {
		if ((a.lv - b.lv) != 0) return (a.lv - b.lv);
		if ((b.cost - a.cost) != 0) return (b.cost - a.cost);
		return (b.cardId - a.cardId);
	}

	/// <summary>Atk昇順サーチ</summary>
	private static int CompareByAtkPatternA (CardStatus a, CardStatus b) {
		if ((a.atk - b.atk) != 0) return (a.atk - b.atk);
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		return (a.cardId - b.cardId);
	}

	/// <summary>Atk降順サーチ</summary>
	private static int CompareByAtkPatternD (CardStatus a, CardStatus b) {
		if ((a.atk - b.atk) != 0) return (a.atk - b.atk);
		if ((b.cost - a.cost) != 0) return (b.cost - a.cost);
		return (b.cardId - a.cardId);
	}

	/// <summary>Def昇順サーチ</summary>
	private static int CompareByDefPatternA (CardStatus a, CardStatus b) {
		if ((a.def - b.def) != 0) return (a.def - b.def);
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		return (a.cardId - b.cardId);
	}

	/// <summary>Def降順サーチ</summary>
	private static int CompareByDefPatternD (CardStatus a, CardStatus b) {
		if ((a.def - b.def) != 0) return (a.def - b.def);
		if ((b.cost - a.cost) != 0) return (b.cost - a.cost);
		return (b.cardId - a.cardId);
	}

	/// <summary>Cost昇順サーチ</summary>
	private static int CompareByCostPatternA (CardStatus a, CardStatus b) {
		// Cost ascending, then rarity ascending, then cardId ascending.
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		if ((a.rare - b.rare) != 0) return (a.rare - b.rare);
		return (a.cardId - b.cardId);
	}

	/// <summary>Cost降順サーチ</summary>
	private static int CompareByCostPatternD (CardStatus a, CardStatus b) {
		// Cost ascending, then rarity and cardId descending.
		if ((a.cost - b.cost) != 0) return (a.cost - b.cost);
		if ((b.rare - a.rare) != 0) return (b.rare - a.rare);
		return (b.cardId - a.cardId);
	}
	#endregion
	#region 内部処理
	// ソート用のコンテナー
	public class SortDataContainer {
		/// <summary>コストフィルター</summary>
		public List<bool> filter = new List<bool>();
		/// <summary>レア度フィルター</summary>
		public List<bool> filterRare = new List<bool>();
		/// <summary>ステート</summary>
		public List<bool> state = new List<bool>();
		/// <summary>並び順</summary>
		public List<bool> order = new List<bool>();
		/// <summary>検索ワード</summary>
		public string keyword = String.Empty;

		/// <summary>デフォルト設定のリストを構築</summary>
		public SortDataContainer(SortDataContainer someSortDataContainer = null) {
			// デフォルト状態を作成する場合
			if (someSortDataContainer == null) {
				// With no source every list is empty, so the container cannot be indexed until a
				// Reset-style method fills it.
				filter = new List<bool>();
				filterRare = new List<bool>();
				state = new List<bool>();
				order = new List<bool>();
				keyword = String.Empty;
			}
			else {
				// 違う引数だった場合、
				this.filter = new List<bool>(someSortDataContainer.filter);
				// The lists are new copies, so flag edits in one container never show in the
				// other; the keyword string is immutable and can be shared.
				this.filterRare = new List<bool>(someSortDataContainer.filterRare);
				this.state = new List<bool>(someSortDataContainer.state);
				this.order = new List<bool>(someSortDataContainer.order);
				this.keyword = someSortDataContainer.keyword;
			}
		}
	}

	// ソート計算部
	public class SortDetail {
		/// <summary>
		/// backData holds the last committed settings and frontData the ones being edited; every
		/// setter and getter touches only frontData.
		/// </summary>
		private SortDataContainer backData = new SortDataContainer();
		private SortDataContainer frontData = new SortDataContainer();

		/// <summary>
		/// Reset fills frontData's empty lists before anything indexes them, and DataUpdate(false)
		/// then copies those defaults into backData so a later DataUpdate(true) restores them.
		/// </summary>
		public	SortDetail () {
			Reset();
			DataUpdate(false);
		}

		/// <summary>リセット</summary>
		public void Reset() {
			// Afterwards only All, AllRare, State.Rare and Order.Descend are true and the keyword
			// is empty.
			FilterReset();
			FilterRareReset();
			StateReset();
			OrderReset();
			KeywordReset();
		}

		private void FilterReset() {
			frontData.filter.Clear();

			// Adding one false per enum value makes index i line up with Filter value i.
			for(int i = 0; i < (int) Filter.Count; i++){
				frontData.filter.Add(false);
			}
			frontData.filter[(int) Filter.All] = true;
		}

		private void FilterRareReset() {
			frontData.filterRare.Clear();
			for(int i = 0; i < (int) FilterRare.Count; i++){
				frontData.filterRare.Add(false);
			}
			frontData.filterRare[(int) FilterRare.AllRare] = true;
		}

		private void StateReset() {
			frontData.state.Clear();
			for(int i = 0; i < (int) State.Count; i++){
				frontData.state.Add(false);
			}
			frontData.state[(int) State.Rare] = true;
		}

		private void OrderReset() {
			frontData.order.Clear();
			for(int i = 0; i < (int) Order.Count; i++){
				frontData.order.Add(false);
			}
			frontData.order[(int) Order.Descend] = true;
		}

		private void KeywordReset() {
			frontData.keyword = String.Empty;
		}

		/// <summary>フィルターを調整する</summary>
		public bool SetFilter(Filter someFilter) {
			// Any other value outside the enum range would make the list indexer throw
			// ArgumentOutOfRangeException.
			if (someFilter == Filter.None || someFilter == Filter.Count) {
				return false;
			}
			
			// リセット
			if (someFilter == Filter.All) {
				// Reset restores every setting, so choosing All also clears the rarity flags,
				// state, order and keyword.
				Reset();
				return true;
			}

			// クリック:ON->ON to OFF
			if (frontData.filter[(int) someFilter]) {
				frontData.filter[(int) someFilter] = false;
				// 全てがfalseだったただのAllに戻す
				if (frontData.filter.FindAll(flag => flag == true).Count == 0) {
					frontData.filter[(int) Filter.All] = true;
				}
				return true;
			}

			// クリック:OFF->ON
			frontData.filter[(int) Filter.All]	= false;
			frontData.filter[(int) someFilter]	= true;
			return true;
		}

		/// <summary>フィルターを調整する</summary>
		public bool SetFilterRare(FilterRare someFilter) {
			if (someFilter == FilterRare.None || someFilter == FilterRare.Count) {
				return false;
			}
			
			// リセット
			if (someFilter == FilterRare.AllRare) {
				// As with SetFilter, AllRare resets the cost flags, state, order and keyword as
				// well.
				Reset();
				return true;
			}

			// クリック:ON->ON to OFF
			if (frontData.filterRare[(int) someFilter]) {
				frontData.filterRare[(int) someFilter] = false;
				// 全てがfalseだったただのRareに戻す
				if (frontData.filterRare.FindAll(flag => flag == true).Count == 0) {
					frontData.filterRare[(int) FilterRare.AllRare] = true;
				}
				return true;
			}

			// クリック:OFF->ON
			frontData.filterRare[(int) FilterRare.AllRare]	= false;
			frontData.filterRare[(int) someFilter]	= true;
			return true;
		}

		/// <summary>ステートを調整する</summary>
		public bool SetState(State someState) {
			if (someState == State.None || someState == State.Count) {
				return false;
			}
			// Clearing every flag first makes the selection exclusive, unlike the toggling filter
			// setters.
			for(int i = 0; i < frontData.state.Count; i++) {
				frontData.state[i] = false;
			}
			frontData.state[(int) someState] = true;
			return true;
		}

		/// <summary>順序を調整する</summary>
		public bool SetOrder(Order someOrder) {
			if (someOrder == Order.None || someOrder == Order.Count) {
				return false;
			}
			for(int i = 0; i < frontData.order.Count; i++) {
				frontData.order[i] = false;
			}
			frontData.order[(int) someOrder] = true;
			return true;
		}

		/// <summary>検索ワードを調整する</summary>
		public void SetKeyword(string someKeyword) {
			// A null keyword is stored as is; it differs from String.Empty, so ExtractionByKeyword
			// then passes null to Contains, which throws ArgumentNullException.
			frontData.keyword = someKeyword;
		}

		/// <summary>どっちかの値に同じにする</summary>
		public void DataUpdate(bool someFrontOrBack) {
			// true discards the edits by rebuilding frontData from backData; false commits
			// frontData into backData. Both build a new container, so lists returned earlier by
			// the list getters no longer belong to the current front settings.
			if (someFrontOrBack) {
				frontData = new SortDataContainer(backData);
			}
			else {
				backData = new SortDataContainer(frontData);
			}
		}
		#endregion

		#region getter群
		public bool GetFilter(Filter someFilter) {
			if (someFilter == Filter.None || someFilter == Filter.Count) {
				return false;
			}
			return frontData.filter[(int) someFilter];
		}
		public bool GetRareFilter(FilterRare someFilter) {
			if (someFilter == FilterRare.None || someFilter == FilterRare.Count) {
				return false;
			}
			return frontData.filterRare[(int) someFilter];
		}
		public bool GetState(State someState) {
			if (someState == State.None || someState == State.Count) {
				return false;
			}
			return frontData.state[(int) someState];
		}
		public bool GetOrder(Order someOrder) {
			if (someOrder == Order.None || someOrder == Order.Count) {
				return false;
			}
			return frontData.order[(int) someOrder];
		}
		public string GetKeyword() {
			return frontData.keyword;
		}
		/// <summary>
		/// The list getters hand out frontData's own lists, not copies, so writing into them
		/// changes the settings directly and bypasses the All/AllRare rules of the setters.
		/// </summary>
		public List<bool> GetFilter(){
			return frontData.filter;
		}
		public List<bool> GetFilterRare(){
			return frontData.filterRare;
		}
		public List<bool> GetState(){
			return frontData.state;
		}
		public List<bool> GetOrder(){
			return frontData.order;
		}
		#endregion // getter群
	}
	#region 実装部分
	// ソート実行部
	/// <summary> カードステータスを引数に、ソートします。</summary>
	/// <param name="requestCardData"> カードステータス</param>
	/// <returns> ソートしたカードステータス</returns>
	public static List<CardStatus> Sort(List<CardStatus> requestCardData = null) {
		// 作業用変数
		List<CardStatus> cardListTmp = new List<CardStatus>(ExtractionByKeyword(requestCardData));
		// Each stage appends matches from the previous stage into its own list; the rarity ranges
		// and the cost ranges do not overlap, so a card appears at most once per stage unless All
		// or AllRare is true together with a specific flag.
		List<CardStatus> cardListRareTmp = new List<CardStatus>();
		List<CardStatus> cardListCostTmp = new List<CardStatus>();

		#region レアリティ抽出
		// 全部だったらそのまま

		// フィルター取得と代入
		if (sortDetail.GetRareFilter	(FilterRare.AllRare) == true)	{
			// With AllRare on every card passes, including rarity 5 or above, which no specific
			// rarity flag matches.
			List<CardStatus>	tmp = cardListTmp;	cardListRareTmp.AddRange(tmp);
		}
		// 2以下
		if (sortDetail.GetRareFilter	(FilterRare.FilterRare2)			== true)	{
			// レアリティが1以下のもののみ取得し、代入
			List<CardStatus> tmp	= cardListTmp.FindAll(
				find => find.rare <= 1
			);
			cardListRareTmp.AddRange(tmp);
		}
		// 3
		if (sortDetail.GetRareFilter	(FilterRare.FilterRare3)			== true)	{
			// レアリティが2のもののみ取得し、代入
			List<CardStatus> tmp	= cardListTmp.FindAll(
				find => find.rare == 2
			);
			cardListRareTmp.AddRange(tmp);
		}
		// 4
		if (sortDetail.GetRareFilter	(FilterRare.FilterRare4)			== true)	{
			// レアリティが3のもののみ取得し、代入
			List<CardStatus> tmp	= cardListTmp.FindAll(
				find => find.rare == 3
			);
			cardListRareTmp.AddRange(tmp);
		}
		// 5
		if (sortDetail.GetRareFilter	(FilterRare.FilterRare5)			== true)	{
			// レアリティが4のもののみ取得し、代入
			List<CardStatus> tmp	= cardListTmp.FindAll(
				find => find.rare == 4
			);
			cardListRareTmp.AddRange(tmp);
		}
		#endregion // レアリティ抽出

		#region コスト抽出
		// フィルター取得と代入
		// 全部だったらそのまま
		if (sortDetail.GetFilter(Filter.All) == true)	{
			// If every cost flag were false no card would pass and the result would be empty.
			List<CardStatus>	tmp = cardListRareTmp;
			cardListCostTmp.AddRange(tmp);
		}
		// 2以下
		if (sortDetail.GetFilter(Filter.Filter2Below)			== true)	{
			// コストが2以下のもののみ取得し、代入
			List<CardStatus> tmp	= cardListRareTmp.FindAll(
				find => find.cost <= 2
			);
			cardListCostTmp.AddRange(tmp);
		}
		// 3
		if (sortDetail.GetFilter(Filter.Filter3)			== true)	{
			// コストが3のもののみ取得し、代入
			List<CardStatus> tmp	= cardListRareTmp.FindAll(
				find => find.cost == 3
			);
			cardListCostTmp.AddRange(tmp);
		}
		// 4
		if (sortDetail.GetFilter(Filter.Filter4)			== true)	{
			// コストが4のもののみ取得し、代入
			List<CardStatus> tmp	= cardListRareTmp.FindAll(
				find => find.cost == 4
			);
			cardListCostTmp.AddRange(tmp);
		}
		// 5
		if (sortDetail.GetFilter(Filter.Filter5)			== true)	{
			// コストが5のもののみ取得し、代入
			List<CardStatus> tmp	= cardListRareTmp.FindAll(
				find => find.cost == 5
			);
			cardListCostTmp.AddRange(tmp);
		}
		// 6以上
		if (sortDetail.GetFilter(Filter.Filter6Over)		== true)	{
			// コストが6以上のもののみ取得し、代入
			List<CardStatus> tmp	= cardListRareTmp.FindAll(
				find => find.cost >= 6
			);
			cardListCostTmp.AddRange(tmp);
		}
		#endregion // コスト抽出

		#region 要素ごとソート
		// If no state flag is true no comparer runs, yet the Descend reversal below still applies
		// to the filtered order.
		if (sortDetail.GetState(State.Rare)) {
			if (sortDetail.GetOrder(Order.Descend)) {
				cardListCostTmp.Sort(CompareByRarePatternD);
			}
			else {
				cardListCostTmp.Sort(CompareByRarePatternA);
			}
		}
		else if (sortDetail.GetState(State.Time)) {
			if (sortDetail.GetOrder(Order.Descend)) {
				cardListCostTmp.Sort(CompareByTimePatternD);
			}
			else {
				cardListCostTmp.Sort(CompareByTimePatternA);
			}
		}
		else if (sortDetail.GetState(State.Level)) {
			if (sortDetail.GetOrder(Order.Descend)) {
				cardListCostTmp.Sort(CompareByLevelPatternD);
			}
			else {
				cardListCostTmp.Sort(CompareByLevelPatternA);
			}
		}
		else if (sortDetail.GetState(State.Atk)) {
			if (sortDetail.GetOrder(Order.Descend)) {
				cardListCostTmp.Sort(CompareByAtkPatternD);
			}
			else {
				cardListCostTmp.Sort(CompareByAtkPatternA);
			}
		}
		else if (sortDetail.GetState(State.Def)) {
			if (sortDetail.GetOrder(Order.Descend)) {
				cardListCostTmp.Sort(CompareByDefPatternD);
			}
			else {
				cardListCostTmp.Sort(CompareByDefPatternA);
			}
		}
		else if (sortDetail.GetState(State.Cost)) {	// 低コスト、高レアから かつ 昇降反転
			if (sortDetail.GetOrder(Order.Descend)) {
				// Unlike the other states, the A comparer goes with Descend: after the reversal
				// cost, rarity and cardId are all descending, while Ascend with CostPatternD and
				// no reversal gives low cost first and, within one cost, high rarity first.
				cardListCostTmp.Sort(CompareByCostPatternA);
			}
			else {
				cardListCostTmp.Sort(CompareByCostPatternD);
			}
		}
		#endregion
		#region 昇降ソート
		// 昇降ソートのパーツ（リバース無し: 昇順 ）
		if (sortDetail.GetOrder(Order.Descend)) {
			// Reversing after a D comparer turns its ascending key descending while its flipped
			// tie-breakers become ascending, as traced at CompareByRarePatternD.
			cardListCostTmp.Reverse();
		}
		#endregion // 昇降ソート
		
		// 全部戻したから、表と裏を一致させる。
		sortDetail.DataUpdate(false);

		// 返す
		return cardListCostTmp;
	}
	/// <summary> カードステータスを引数に、キーワードでソートします。</summary>
	/// <param name="requestCardData"> カードステータス</param>
	/// <returns> ソートしたカードステータス</returns>
	private static List<CardStatus> ExtractionByKeyword(List<CardStatus> requestCardData = null) {
		// 作業用
		List<CardStatus> cardListTmpData = new List<CardStatus>(requestCardData == null ? SingletonMonoBehaviour<UserData>.Instance.Usercarddata : requestCardData );
		// A null argument selects SingletonMonoBehaviour<UserData>.Instance.Usercarddata; in both
		// cases the work is done on a new list, so the source list itself is not reordered or
		// shrunk.
		List<CardStatus> tmpList = new List<CardStatus>();

		#region 検索部分
		// An empty keyword skips the search and returns that copy of every card.
		if (sortDetail.GetKeyword() == String.Empty) {
			return cardListTmpData;
		}
		// 入力値に登録してある値があれば抜き出す
		foreach(var find in cardListTmpData) {

			// nameに検出したら
			if(find.name.Contains(sortDetail.GetKeyword())) {
				// String.Contains(string) compares ordinally, so matching is case-sensitive.
				tmpList.Add(find);
			}
			else {
				foreach(Skill s in find.skillList) {
					if (s.name.Contains(sortDetail.GetKeyword())) {
						// break stops after the first matching skill name or description so a card
						// with several matching skills is added once; a card whose name already
						// matched never reaches the skill loop.
						tmpList.Add(find);
						break;
					}
					else if (s.sum.Contains(sortDetail.GetKeyword())) {
						tmpList.Add(find);
						break;
					}
				}
			}
		}
		#endregion // 検索部分
		// Matching cards keep their input order; Sort reorders them afterwards.
		return tmpList;
	}
	#endregion // 実装部分
}
