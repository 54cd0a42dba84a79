//Stand-in for the report viewer control's rendering warning: only the type of Render's out array.
namespace Microsoft.Reporting.WebForms
{
    public class Warning
    {
    }
}
