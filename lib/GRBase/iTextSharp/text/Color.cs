namespace iTextSharp.text
{
    // The port names its colour class BaseColor; this keeps the writers' iTextSharp.text.Color.X lines as they are.
    public static class Color
    {
        public static readonly BaseColor BLACK = BaseColor.Black;
        public static readonly BaseColor LIGHT_GRAY = BaseColor.LightGray;
    }
}
