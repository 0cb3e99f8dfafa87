/*
 * Starts the web host in memory through WebApplicationFactory and checks over HTTP that it serves
 * the OpenAPI JSON document and the Scalar reference page.
 */
using Microsoft.AspNetCore.Mvc.Testing;

namespace galdevel.Tests
{
    public class ServiceTests
    {
        [Fact]
        public async Task Host_serves_the_OpenAPI_document_and_the_Scalar_reference()
        {
            using var factory = new WebApplicationFactory<galdevelService>();
            using var client = factory.CreateClient();

            var document = await client.GetStringAsync("/openapi/v1.json");
            Assert.Contains("\"openapi\"", document);

            var reference = await client.GetAsync("/scalar");
            reference.EnsureSuccessStatusCode();
            Assert.Contains("Scalar API Reference", await reference.Content.ReadAsStringAsync());
        }
    }
}
