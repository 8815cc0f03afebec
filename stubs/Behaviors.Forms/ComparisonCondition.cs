// Stand-in for Behaviors.Forms (assembly Behaviors): how a watched value is compared with the behavior's value.
namespace Behaviors
{
    public enum ComparisonCondition
    {
        Equal,
        NotEqual,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual
    }
}
