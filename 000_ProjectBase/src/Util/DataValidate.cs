using System;

namespace ProjectBase.Util
{
    /// <summary>
    /// One validation rule: isInvalid tells whether the data breaks it, onInvalid reports it.
    /// </summary>
    public class DataValidate
    {
        private readonly Func<bool> isInvalid;
        private readonly Action onInvalid;

        public DataValidate(Func<bool> isInvalid, Action onInvalid)
        {
            this.isInvalid = isInvalid;
            this.onInvalid = onInvalid;
        }

        /// <summary>
        /// Checks the rules in order. The first broken rule runs its action and the result is true;
        /// when no rule is broken the result is false.
        /// </summary>
        public static bool Validate(params DataValidate[] rules)
        {
            if (rules == null)
            {
                return false;
            }
            foreach (DataValidate rule in rules)
            {
                if (rule != null && rule.isInvalid != null && rule.isInvalid())
                {
                    if (rule.onInvalid != null)
                    {
                        rule.onInvalid();
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
