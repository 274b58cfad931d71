/*
 * Stands in for the backend's POST api/SecurityIncident/ReportSecurityIncident {platform, detail}:
 * records the incident against the caller and the session of the token, and
 * answers its id. The platform is required, as the DTO's [Required] says.
 */
using JalriTia.Domain.Dtos.AccountabilityDtos;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Stubs;

public class SecurityEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        routes.MapPost("api/SecurityIncident/ReportSecurityIncident", (ReportSecurityIncidentViewModel body, Caller caller, StubStore store) =>
        {
            if (string.IsNullOrWhiteSpace(body.Platform))
                return Reply.Fail("The platform is required");

            var incident = new StubSecurityIncident
            {
                Id = store.NewId(), UserId = caller.UserId, SessionId = caller.Session.Id,
                Platform = body.Platform, Detail = body.Detail, At = DateTime.UtcNow,
            };
            lock (store.Gate)
                store.SecurityIncidents.Add(incident);
            return Reply.Ok(new IDPayload { Id = incident.Id }, "Incident recorded");
        });
    }
}
