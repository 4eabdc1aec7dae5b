/*
 * Titled lists of three or four entries, each with order, name and value text, filled from JSON
 * for the display's list layouts.
 */
namespace walocal
{
    class List3
    {
        public string title { get; set; }
        public string order1 { get; set; }
        public string name1 { get; set; }
        public string value1 { get; set; }
        public string order2 { get; set; }
        public string name2 { get; set; }
        public string value2 { get; set; }
        public string order3 { get; set; }
        public string name3 { get; set; }
        public string value3 { get; set; }
    }

    /// <summary>
    /// Adds the fourth entry while inheriting the title and first three.
    /// </summary>
    class List4 : List3
    {
        public string order4 { get; set; }
        public string name4 { get; set; }
        public string value4 { get; set; }
    }
}
