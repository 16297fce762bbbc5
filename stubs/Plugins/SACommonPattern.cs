// Stand-in for the SA.Common.Pattern namespace, which only a using line names.
namespace SA.Common.Pattern
{
    public static class PatternNamespace { }
}
