namespace CydeRo
{
    /// <summary>
    /// The first number written in a text, thousands separators allowed: "1,200 Diamonds" holds
    /// 1200; a text without a number holds 0.
    /// </summary>
    public class NumericString
    {
        public int Numeric { get; private set; }

        public NumericString(string text)
        {
            string digits = string.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsDigit(text[i]))
                    digits += text[i];
                else if (digits.Length > 0 && !(text[i] == ',' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                    break;
            }
            Numeric = digits.Length == 0 ? 0 : int.Parse(digits);
        }
    }
}
