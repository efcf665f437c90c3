/*
 * Base for transition guards; the flag starts false, and only subclasses can set it.
 */
namespace Welvirel.Base.Util
{
    public class ConditionAbs
    {
        public virtual bool IsConditionValid
        {
            get;
            protected set;
        }

        protected internal virtual void OnBeforeEnterState()
        {
        }
    }
}
