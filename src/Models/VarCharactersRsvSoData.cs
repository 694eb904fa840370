using System.Web;

namespace ModesUPPIsubSalesMVC4.Models
{
	/// <summary>
	/// 可変文字クラス(予約済みSO用データ)
	/// </summary>
	public class VarCharactersRsvSoData
    {
		/// <summary>計上日(年月日)</summary>
		public string TargetDate { get; set; }

		/// <summary>計上時(時間)</summary>
		public string TargetHour { get; set; }

		/// <summary>コンストラクタ</summary>
		public VarCharactersRsvSoData() { }
    }
}
