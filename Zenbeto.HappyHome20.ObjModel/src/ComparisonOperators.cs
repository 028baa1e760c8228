/*
 * Six comparison operators, valued from Equal = 0 to BelowOrEqual = 5.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum ComparisonOperators
    {
        Equal,
        NotEqual,
        Above,
        AboveOrEqual,
        Below,
        BelowOrEqual
    }
}
