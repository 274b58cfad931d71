using System.Text.Json;
using Xunit;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Tests;

public class DomainTests
{
    [Fact]
    public void TitleListEnvelopeReadsTheServersCamelCaseJson()
    {
        const string json = """{"responseCode":"00","responseMessage":"ok","response":{"items":[{"id":7,"slug":"seven"}],"totalPages":2,"totalCount":21,"hasNext":true}}""";
        ListTitlesResponseDto? dto = JsonSerializer.Deserialize<ListTitlesResponseDto>(json, JsonSerializerOptions.Web);
        Assert.Equal("seven", dto!.Response.Items.Single().Slug);
        Assert.True(dto.Response.HasNext);
        Assert.Equal(2, dto.Response.TotalPages);
    }
}
