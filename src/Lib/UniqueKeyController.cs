/*
 * Precomputes max keys of the form before_name + zero-padded five-digit index + after_name; index
 * 42 gives before_name + "00042" + after_name. The keys are handed out in order and wrap to the
 * first after the last, so each key repeats every max calls.
 */
namespace RenroZo.Lib
{
    class UniqueKeyController
    {
        private string[] _Keys;
        private int _Index;

        public UniqueKeyController(string before_name, string after_name, int max)
        {
            _Keys = new string[max];

            for (int i = 0; i < _Keys.Length; i++)
            {
                string s = i.ToString();

                for (; s.Length < 5; s = "0" + s)
                {
                }

                _Keys[i] = before_name + s + after_name;
            }
        }

        public string GetUniqueKey()
        {
            string s = _Keys[_Index];
            _Index++;

            if (_Keys.Length <= _Index)
            {
                _Index = 0;
            }

            return s;
        }
    }
}
