/*
 * Declares an empty public class in the infrastructure namespace.
 */
namespace StudyApp.Infrastructure
{
    public class InfrastructureAnchor
    {
    }
}
