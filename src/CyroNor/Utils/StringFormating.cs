namespace CyroNor.Utils
{
    public static class StringFormating
    {
        /// <summary>
        /// Wraps a log line in rich-text tags from a "color:red;style:b" list: color gives
        /// &lt;color=red&gt;, style b and i give &lt;b&gt; and &lt;i&gt;.
        /// </summary>
        public static string SetFormating(this string text, string format)
        {
            foreach (string part in format.Split(';'))
            {
                string[] pair = part.Split(':');
                if (pair.Length != 2)
                    continue;
                if (pair[0] == "color")
                    text = "<color=" + pair[1] + ">" + text + "</color>";
                else if (pair[0] == "style")
                    text = "<" + pair[1] + ">" + text + "</" + pair[1] + ">";
            }
            return text;
        }
    }
}
