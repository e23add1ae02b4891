/*
 * Base class for guide conditions; it adds nothing to Actions except a parameterless constructor.
 */
namespace GuideSpace
{
    /// <summary>
    /// 条件基类
    /// </summary>
    public class Condition : Actions
    {
        public Condition(  ) : base(  )
        {
        }
    }
}
