namespace Privifen.Sports.DataMonitoringLibrary
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Appends the text; when the builder would outgrow its capacity, the oldest text is
        /// dropped first so that only the last minLength characters remain.
        /// </summary>
        public static void AppendVerifyLength(this System.Text.StringBuilder builder, string text, int minLength)
        {
            if (builder.Length + text.Length > builder.Capacity && builder.Length > minLength)
            {
                builder.Remove(0, builder.Length - minLength);
            }
            builder.Append(text);
        }
    }
}
