// Stand-in for the SolmeRex API server, which is not in this repository: answers the routes the
// panel's typed clients (ProxyHostApiService, CertificateApiService) call, storing through the
// project's own SolmeRexDbContext on PostgreSQL. Certificates are self-signed in place of the ACME CA.
using Microsoft.EntityFrameworkCore;
using SolmeRex.Api;
using SolmeRex.Panel.Infrastructure.Data;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddDbContext<SolmeRexDbContext>(options =>
    options.UseNpgsql(builder.Configuration.GetConnectionString("DefaultConnection")));
builder.Services.AddScoped<DatabaseSchemaUpdater>();

var app = builder.Build();
using (var scope = app.Services.CreateScope())
    await scope.ServiceProvider.GetRequiredService<DatabaseSchemaUpdater>().UpdateAsync();

app.MapProxyHosts();
app.MapCertificates();
app.Run();

public partial class Program;
