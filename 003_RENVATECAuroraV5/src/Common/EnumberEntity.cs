/*
 * Combo box item with an enum's integer value, name and display text. ToString falls back from the
 * description to the name, then to the number.
 */
namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 枚举实体：下拉框（ComboBox）的数据项。
    /// </summary>
    public class EnumberEntity
    {
        /// <summary>枚举值</summary>
        public int EnumValue { get; set; }

        /// <summary>枚举名称</summary>
        public string EnumName { get; set; }

        /// <summary>描述（界面显示的文字）</summary>
        public string Desction { get; set; }

        public override string ToString()
        {
            return Desction ?? EnumName ?? EnumValue.ToString();
        }
    }
}
