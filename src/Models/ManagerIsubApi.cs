namespace ModesUPPIsubSalesMVC4.Models
{

    /// <summary>
    /// Переменная характеристика на ЭО за час
    /// </summary>
    public class EnergoObjectCharData
    {
        /// <summary>
        /// Дата
        /// </summary>
        public string TargetDate { get; set; }

        /// <summary>
        /// Час
        /// </summary>
        public string TargetHour { get; set; }

        /// <summary>
        /// Код Генерирующего объекта
        /// </summary>
        public string ObjectCode { get; set; }

        /// <summary>
        /// Код характеристики
        /// </summary>
        public string CharCode { get; set; }

        /// <summary>
        /// Значение характеристики
        /// </summary>
        public string CharValue { get; set; }
    }

    /// <summary>
    /// Макет 53500
    /// </summary>
    public class Energo53500Header
    {
        /// <summary>
        /// Id макета
        /// </summary>
        public string MaketId { get; set; }

        /// <summary>
        /// Отправитель 
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// Дата отправки
        /// </summary>
        public string SendDate { get; set; }

        /// <summary>
        /// Дата Target
        /// </summary>
        public string TargetDate { get; set; }

        /// <summary>
        /// Тип макета
        /// </summary>
        public string MaketType { get; set; }

        /// <summary>
        /// Тип макета - название
        /// </summary>
        public string MaketTypeName { get; set; }
    }
}
