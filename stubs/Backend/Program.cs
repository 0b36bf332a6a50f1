// Stand-in for the app's server (its REST routes, a push service and Computer Vision's analyze
// route), with the data in memory. Start: dotnet run --project stubs/Backend -- http://127.0.0.1:5080/
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public class User
    {
        public string Id { get; set; }
        public int Coins { get; set; }
        public string FireTokin { get; set; }
    }

    public class Picture
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public User User { get; set; }
        public string MyPicture { get; set; }
        public bool Male { get; set; }
        public bool Female { get; set; }
        public int FiveStar { get; set; }
        public int FourStar { get; set; }
        public int ThreeStar { get; set; }
        public int TowStar { get; set; }
        public int OneStar { get; set; }
        public bool IsActive { get; set; }
    }

    public class Rateers
    {
        public int Id { get; set; }
        public int? PictureId { get; set; }
        public string UserId { get; set; }
        public int RateNum { get; set; }
    }

    public class Notification
    {
        public string Token { get; set; }
        public string Message { get; set; }
    }

    public class CostumPictures
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string UserNotification { get; set; }
        public string Picture { get; set; }
    }

    public class Server
    {
        public List<User> Users { get; } = new List<User>();
        public List<Picture> Pictures { get; } = new List<Picture>();
        public List<Rateers> Rateers { get; } = new List<Rateers>();
        public List<Notification> Notifications { get; } = new List<Notification>();
        public Dictionary<string, byte[]> Uploads { get; } = new Dictionary<string, byte[]>();

        /// <summary>The Computer Vision stand-in's verdict on every picture.</summary>
        public bool Adult { get; set; }

        /// <summary>Requests that fail with 500, as a failing server's would; none unless a test sets it.</summary>
        public Func<HttpRequest, bool> Fails { get; set; } = request => false;

        public WebApplication App { get; private set; }

        /// <summary>The address it listens on, ending in '/'.</summary>
        public string Url => App.Urls.First().TrimEnd('/') + "/";

        readonly object gate = new object();

        public static async Task Main(string[] args)
        {
            var server = new Server();
            await server.StartAsync(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            Console.WriteLine("Backend listening on " + server.Url);
            await server.App.WaitForShutdownAsync();
        }

        public async Task StartAsync(string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            App = builder.Build();
            App.Use(async (context, next) =>
            {
                if (Fails(context.Request))
                    context.Response.StatusCode = 500;
                else
                    await next();
            });
            MapRoutes(App);
            await App.StartAsync();
        }

        public Task StopAsync() => App.StopAsync();

        Picture WithUser(Picture picture)
        {
            picture.User = Users.FirstOrDefault(u => u.Id == picture.UserId);
            return picture;
        }

        IResult Locked(Func<IResult> action)
        {
            lock (gate)
                return action();
        }

        void MapRoutes(WebApplication app)
        {
            app.MapGet("api/Pictures", () => Locked(() => Results.Ok(Pictures.Select(WithUser).ToList())));
            app.MapGet("api/Pictures/{id:int}", (int id) => Locked(() =>
                Pictures.FirstOrDefault(p => p.Id == id) is Picture p ? Results.Ok(WithUser(p)) : Results.NotFound()));
            app.MapGet("api/Pictures/Male", () => Locked(() => Results.Ok(Pictures.Where(p => p.Male).ToList())));
            app.MapGet("api/Pictures/Female", () => Locked(() => Results.Ok(Pictures.Where(p => p.Female).ToList())));
            app.MapGet("api/Pictures/User/{userId}", (string userId) => Locked(() =>
                Results.Ok(Pictures.Where(p => p.UserId == userId).OrderBy(p => p.Id).ToList())));
            app.MapPost("api/Pictures", (Picture picture) => Locked(() =>
            {
                picture.Id = Pictures.Select(p => p.Id).DefaultIfEmpty().Max() + 1;
                picture.User = null;
                Pictures.Add(picture);
                return Results.Created($"api/Pictures/{picture.Id}", picture);
            }));
            app.MapPut("api/Pictures/{id:int}", (int id, Picture picture) => Locked(() =>
            {
                var index = Pictures.FindIndex(p => p.Id == id);
                if (index < 0)
                    return Results.NotFound();
                picture.Id = id;
                picture.User = null;
                Pictures[index] = picture;
                return Results.NoContent();
            }));
            app.MapDelete("api/Pictures/{id:int}", (int id) => Locked(() =>
            {
                if (Pictures.RemoveAll(p => p.Id == id) == 0)
                    return Results.NotFound();
                Rateers.RemoveAll(r => r.PictureId == id);
                return Results.NoContent();
            }));

            app.MapGet("api/CostumPictures/{sex}", (string sex) => Locked(() =>
                Results.Ok(Pictures.Where(p => p.IsActive && (sex == "Male" ? p.Male : sex == "Female" && p.Female))
                    .Select(p => new CostumPictures
                    {
                        Id = p.Id,
                        UserId = p.UserId,
                        UserNotification = Users.FirstOrDefault(u => u.Id == p.UserId)?.FireTokin,
                        Picture = p.MyPicture
                    }).ToList())));

            app.MapPost("api/Rateers", (Rateers rate) => Locked(() =>
            {
                var picture = Pictures.FirstOrDefault(p => p.Id == rate.PictureId);
                if (picture == null || rate.RateNum < 1 || rate.RateNum > 5)
                    return Results.BadRequest();
                switch (rate.RateNum)
                {
                    case 1: picture.OneStar++; break;
                    case 2: picture.TowStar++; break;
                    case 3: picture.ThreeStar++; break;
                    case 4: picture.FourStar++; break;
                    case 5: picture.FiveStar++; break;
                }
                rate.Id = Rateers.Select(r => r.Id).DefaultIfEmpty().Max() + 1;
                Rateers.Add(rate);
                if (Users.FirstOrDefault(u => u.Id == rate.UserId) is User rater)
                    rater.Coins++;
                return Results.Created($"api/Rateers/{rate.Id}", rate);
            }));

            app.MapGet("api/Users", () => Locked(() => Results.Ok(Users.ToList())));
            app.MapGet("api/Users/{id}", (string id) => Locked(() =>
                Users.FirstOrDefault(u => u.Id == id) is User u ? Results.Ok(u) : Results.NotFound()));
            app.MapPost("api/Users", (User user) => Locked(() =>
            {
                if (string.IsNullOrEmpty(user.Id) || Users.Any(u => u.Id == user.Id))
                    return Results.Conflict();
                Users.Add(user);
                return Results.Created($"api/Users/{user.Id}", user);
            }));
            app.MapPut("api/Users/{id}", (string id, User user) => Locked(() =>
            {
                var index = Users.FindIndex(u => u.Id == id);
                if (index < 0)
                    return Results.NotFound();
                user.Id = id;
                Users[index] = user;
                return Results.NoContent();
            }));

            app.MapPost("api/Upload", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var file = form.Files.FirstOrDefault();
                if (file == null)
                    return Results.BadRequest();
                var bytes = new MemoryStream();
                await file.CopyToAsync(bytes);
                return Locked(() =>
                {
                    Uploads[file.FileName] = bytes.ToArray();
                    return Results.Ok();
                });
            }).DisableAntiforgery();

            // Here the message is only stored and printed; no device receives a push.
            app.MapPost("api/Notifications", (Notification notification) => Locked(() =>
            {
                Notifications.Add(notification);
                Console.WriteLine($"Push to {notification.Token}: {notification.Message}");
                return Results.Ok();
            }));

            // Unlike Computer Vision, which scores the image it receives, this route ignores the
            // request body and query. For any picture it returns scores of 0.9 or 0.01 according
            // to the Adult flag, and a 1 by 1 size.
            app.MapPost("vision/v3.2/analyze", () => Results.Ok(new
            {
                adult = new { isAdultContent = Adult, isRacyContent = Adult, isGoryContent = false, adultScore = Adult ? 0.9 : 0.01, racyScore = Adult ? 0.9 : 0.01, goreScore = 0.0 },
                requestId = Guid.NewGuid().ToString(),
                metadata = new { width = 1, height = 1, format = "Png" }
            }));
        }
    }
}
