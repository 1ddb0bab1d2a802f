namespace StudyPlanner.Views.Html
{
    // ------------------------------------------------------------------------
    // The default generated helper base class of the preprocessed Razor
    // templates, extracted here so that the templates of the app share it.
    // ------------------------------------------------------------------------

    public abstract class RazorTemplateBase
    {
        // This field is used by the default implementation of Generate, Write and WriteLiteral
        System.IO.TextWriter __razor_writer;

        /// <summary>Executes the template and returns the output as a string.</summary>
        /// <returns>The template output.</returns>
        public string GenerateString()
        {
            using (var sw = new System.IO.StringWriter())
            {
                Generate(sw);
                return sw.ToString();
            }
        }

        /// <summary>Executes the template, writing to the provided text writer.</summary>
        /// <param name="writer">The TextWriter to which to write the template output.</param>
        public void Generate(System.IO.TextWriter writer)
        {
            // The writer is held only for the duration of Execute. A call to Write or WriteLiteral
            // outside Generate finds it null.
            __razor_writer = writer;
            Execute();
            __razor_writer = null;
        }

        /// <summary>Writes a literal value to the template output without HTML escaping it.</summary>
        /// <param name="value">The literal value.</param>
        protected void WriteLiteral(string value)
        {
            // The value is written verbatim, so it must already be valid markup.
            __razor_writer.Write(value);
        }

        /// <summary>Writes a value to the template output, HTML escaping it.</summary>
        /// <param name="value">The value.</param>
        protected void Write(object value)
        {
            // A null value writes nothing. Any other value is converted with ToString and then
            // HTML-encoded, so "<b>" becomes "&lt;b&gt;".
            if (value == null)
                return;

            __razor_writer.Write(System.Net.WebUtility.HtmlEncode(value.ToString()));
        }

        /// <summary>Executes the template, writing output to the Write and WriteLiteral methods.</summary>
        /// <remarks>Not intended to be called directly. Call the Generate method instead.</remarks>
        public abstract void Execute();
    }
}
