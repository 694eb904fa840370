namespace ModesUPPIsubSalesMVC4.Models
{
    /// <summary>
    /// Переменные характеристики РСВ: дата и час
    /// </summary>
    public class VarCharactersRsvSoData
    {
        /// <summary>Дата</summary>
        public string TargetDate { get; set; }

        /// <summary>Час</summary>
        public string TargetHour { get; set; }

        public VarCharactersRsvSoData() { }
    }
}
