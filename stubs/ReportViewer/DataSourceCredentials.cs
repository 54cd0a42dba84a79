//Stand-in for the report viewer control's data source credentials: the data source's name and its account.
namespace Microsoft.Reporting.WebForms
{
    public class DataSourceCredentials
    {
        public string Name { get; set; }

        public string UserId { get; set; }

        public string Password { get; set; }
    }
}
