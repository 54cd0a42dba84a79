namespace AuditTrailResource
{
    //Resources of the audit trail report page, in AuditTrailFields.resx
    public class AuditTrailFields
    {
    }
}
