// Stand-in for the back-end REST service the app calls (base URL .../accelerate/api/api).
// Every request needs "Authorization: Bearer <account>", the account being a seeded user's mail id
// (the token the sign-in stand-in hands out); missing or unknown: 401. Data: seed.json beside the dll,
// held in memory by Store and changed by the requests.
using System;
using System.IO;
using AccelerateApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ObmeVo.Accelerate.Contracts.Entities;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.PropertyNameCaseInsensitive = true;
});
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var app = builder.Build();

app.Use(async (ctx, next) =>
{
    var header = ctx.Request.Headers.Authorization.ToString();
    var user = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? store.FindUser(header.Substring(7).Trim()) : null;
    if (user == null)
    {
        ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    ctx.Items["user"] = user;
    await next();
});

static SeedUser Me(HttpContext ctx) => (SeedUser)ctx.Items["user"];
static IResult Found(object answer) => answer == null ? Results.NotFound() : Results.Json(answer);

var api = app.MapGroup("/accelerate/api/api");
api.MapGet("/Authorization", (HttpContext c) =>
    Results.Json(store.SignedIn(Me(c), $"{c.Request.Scheme}://{c.Request.Host}{c.Request.PathBase}/accelerate/api/api/Authorization/GetProfilePicture")));
api.MapGet("/Authorization/GetProfilePicture", (HttpContext c) => Results.File(Convert.FromBase64String(Me(c).Picture ?? ""), "image/png"));

api.MapPost("/job/search", (HttpContext c, SearchRequest r) => Results.Json(store.Search(Me(c), r)));
api.MapPost("/job/JobSearchAutoCompete", (HttpContext c, JobSearchAutoComplete r) => Results.Json(store.AutoComplete(Me(c), r)));
api.MapGet("/job/GetMasterData", () => Results.Json(store.MasterData()));
api.MapGet("/job/GetJobstatistics", () => Results.Json(store.JobStatistics()));
api.MapGet("/job", (HttpContext c) => Results.Json(store.UserStatistics(Me(c))));
api.MapPost("/job/AddJob", (HttpContext c, Job j) => Results.Json(store.AddJob(Me(c), j)));
api.MapGet("/job/GetJobDetails", (int jobid) => Found(store.Details(jobid, false)));
api.MapGet("/job/GetJobDetailsLite", (int jobid) => Found(store.Details(jobid, true)));
api.MapPost("/job/ApplyJob", (HttpContext c, [FromBody] int jobId) => Found(store.Apply(Me(c), jobId)));
api.MapPost("/job/ShortListApplicant", (HttpContext c, UpdateApplicantStatusRequestLite r) => Found(store.ShortList(Me(c), r)));
api.MapPost("/job/Freezejob", (HttpContext c, [FromBody] int jobId) => Found(store.Freeze(Me(c), jobId)));
api.MapGet("/job/GetUserNotification", (HttpContext c) => Results.Json(store.Notifications(Me(c))));
api.MapPost("/job/DeleteNotification", (HttpContext c, UserNotificationLite n) => Results.Json(store.DeleteNotification(Me(c), n)));

api.MapGet("/user/getuserprofile", (HttpContext c) => Results.Json(store.Profile(Me(c))));
api.MapPost("/user/AddInterest", (HttpContext c, UserProfile p) => Results.Json(store.AddInterest(Me(c), p)));
api.MapPost("/user/DeleteInterest", (HttpContext c, JobDomainTech t) => Results.Json(store.DeleteInterest(Me(c), t)));

api.MapPost("/Feedback/SaveFeedback", (HttpContext c, FeedbackRequest r) => Results.Json(store.SaveFeedback(Me(c), r)));

app.Run();
