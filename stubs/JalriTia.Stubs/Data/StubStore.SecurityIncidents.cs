/*
 * Part of the backend API stand-in: the security incidents the app reports,
 * recorded by SecurityEndpoints.ReportSecurityIncident.
 */
namespace JalriTia.Stubs;

public class StubSecurityIncident
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long SessionId { get; set; }
    public string Platform { get; set; } = string.Empty;
    public string? Detail { get; set; }
    public DateTime At { get; set; }
}

public partial class StubStore
{
    public List<StubSecurityIncident> SecurityIncidents { get; set; } = [];
}
