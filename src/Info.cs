/*
 * Three text rows, filled from JSON and written as display rows.
 */
namespace walocal
{
    class Info
    {
        public string row1 { get; set; }
        public string row2 { get; set; }
        public string row3 { get; set; }
    }
}
