/*
 * Athlete results sharing name, club and place, extended with height and jumps or with round and
 * result.
 */
namespace walocal
{
    class Result
    {
        public string name { get; set; }
        public string club { get; set; }
        public string place { get; set; }
    }

    class ResultHP : Result
    {
        public string height { get; set; }
        public string jumps { get; set; }
    }

    class ResultJT : Result
    {
        public string round { get; set; }
        public string result { get; set; }
    }
}
