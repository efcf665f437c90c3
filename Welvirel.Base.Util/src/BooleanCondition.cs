/*
 * A condition switched by hand: IsTrue exposes the inherited flag publicly, and Set or Reset turns
 * it on or off.
 */
namespace Welvirel.Base.Util
{
    public class BooleanCondition : ConditionAbs
    {
        public bool IsTrue
        {
            get
            {
                return this.IsConditionValid;
            }

            set
            {
                this.IsConditionValid = value;
            }
        }

        public void Set()
        {
            this.IsTrue = true;
        }

        public void Reset()
        {
            this.IsTrue = false;
        }
    }
}
