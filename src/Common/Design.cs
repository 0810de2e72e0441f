// Declares the shared design-time namespace, which Schedule.DatesAndMouse.cs imports. It holds no type yet; an empty
// declaration is enough for the using directive within this assembly.
namespace Janus.Windows.Common.Design
{
}
