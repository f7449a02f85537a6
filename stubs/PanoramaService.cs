// A stand-in for the panorama service, which can't be reached from here: it answers the routes
// that PanoramaClient and LegacyPanoramaClient call, holding everything in memory. The bearer token
// names the account (any token is accepted: sign-in is not rebuilt), and no licence is verified, so
// every panorama is a trial.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;
using Eltador.Panorama.Dto;
using Eltador.Panorama.Dto.Errors;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace Eltador.Panorama.Stubs
{
    public static class PanoramaService
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
            var app = builder.Build();

            var images = new ConcurrentDictionary<string, byte[]>();
            var anonymous = new ConcurrentDictionary<string, PanoramaServerStateData>();
            var deleteKeys = new ConcurrentDictionary<Guid, string>();
            var panoramas = new Store<AccountPanoramaServerStateWithMigrationData>();
            var tours = new Store<PanoramaTour>();
            var panoramaMigrations = new Store<MigrationStateResponse>();

            PanoramaServerStateData State(string id) =>
                anonymous.TryGetValue(id, out var state) ? state : new PanoramaServerStateData { ViewId = id, IsValid = false };

            AccountPanoramaServerStateWithMigrationData Register(HttpContext c, AccountPanoramaServerStateWithMigrationData panorama)
            {
                panorama.AccountViewGuid = Guid.NewGuid();
                panorama.ViewLink = Url(c, $"view/{panorama.AccountViewGuid}");
                panorama.ImageDownloadUrl = Url(c, $"images/{panorama.PanoramaGuid}/image");
                panorama.ThumbnailDownloadUrl = Url(c, $"images/{panorama.PanoramaGuid}/thumbnail");
                panorama.CreatedAt = DateTime.UtcNow;
                panorama.IsTrial = true;
                panoramas[panorama.PanoramaGuid] = (Account(c), panorama);
                return panorama;
            }

            // Anonymous routes
            app.MapPost("request_upload", (HttpContext c) =>
            {
                var viewKey = Guid.NewGuid();
                var deleteKey = Guid.NewGuid();
                var viewId = viewKey.ToString();
                anonymous[viewId] = new PanoramaServerStateData { ViewId = viewId, IsTrial = true };
                deleteKeys[deleteKey] = viewId;
                return new OngoingPanoramaRequest
                {
                    ViewKey = viewKey,
                    ViewLink = Url(c, $"view/{viewKey}"),
                    DeleteLink = Url(c, $"delete/{deleteKey}"),
                    UploadUrl = Url(c, $"images/{viewKey}/image")
                };
            });
            app.MapPut("images/{guid:guid}/{kind:regex(^(image|thumbnail)$)}", async (HttpContext c, Guid guid, string kind) =>
            {
                var body = new MemoryStream();
                await c.Request.Body.CopyToAsync(body);
                images[$"{guid}/{kind}"] = body.ToArray();
                return Results.Ok();
            });
            app.MapGet("images/{guid:guid}/{kind:regex(^(image|thumbnail)$)}", (Guid guid, string kind) =>
                images.TryGetValue($"{guid}/{kind}", out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound());
            app.MapGet("delete/{key:guid}", (Guid key) =>
            {
                if (!deleteKeys.TryGetValue(key, out var viewId)) return Results.NotFound();
                anonymous[viewId].IsDeleted = true;
                return Results.Ok();
            });
            app.MapPost("state", ([FromBody] Guid[] guids) => guids.Select(g => State(g.ToString())));
            app.MapGet("state/{ids}", (string ids) => ids.Split(',').Select(State));

            // Routes of an account: 401 without a bearer token
            var account = app.MapGroup("").AddEndpointFilter(async (context, next) =>
                Account(context.HttpContext) == null ? Results.Unauthorized() : await next(context));

            account.MapGet("account-panorama/request-upload", (HttpContext c) => Upload(c, Guid.NewGuid()));
            account.MapPost("account-panorama/finish-upload", (HttpContext c, AccountPanoramaServerStateWithMigrationData panorama) =>
            {
                foreach (var kind in new[] { "image", "thumbnail" })
                {
                    if (!images.ContainsKey($"{panorama.PanoramaGuid}/{kind}"))
                        return Results.NotFound(new ImageNotFoundErrorContext { PanoramaGuid = panorama.PanoramaGuid, ImageType = kind });
                }
                if (panoramas.TryGetValue(panorama.PanoramaGuid, out var existing))
                    return Results.Conflict(new AccountPanoramaConflictErrorContext
                    {
                        Guid = panorama.PanoramaGuid, ExistingValue = existing.Value, ConflictValue = panorama
                    });
                return Results.Ok(Register(c, panorama));
            });
            account.MapGet("account-panorama/{guid:guid}", (HttpContext c, Guid guid) => OkOrNotFound(panoramas.Mine(c, guid)));
            account.MapGet("account-panorama", (HttpContext c) =>
                panoramas.AllMine(c).Where(p => !p.IsDeleted && p.MigrationState != ChaosMigrationState.Migrated));
            account.MapGet("account-panorama/all-including-migrated", (HttpContext c) => panoramas.AllMine(c).Where(p => !p.IsDeleted));
            account.MapDelete("account-panorama/{guid:guid}", (HttpContext c, Guid guid) =>
            {
                var panorama = panoramas.Mine(c, guid);
                if (panorama == null || panorama.IsDeleted) return Results.NotFound();
                panorama.IsDeleted = true;
                return Results.Ok();
            });
            account.MapGet("account-panorama/request-replace/{guid:guid}", (HttpContext c, Guid guid) =>
                panoramas.Mine(c, guid) == null ? Results.NotFound() : Results.Ok(Upload(c, guid)));
            account.MapPost("account-panorama/finish-replace", (HttpContext c, AccountPanoramaReplaceRequest request) =>
            {
                var panorama = panoramas.Mine(c, request.PanoramaGuid);
                if (panorama == null) return Results.NotFound();
                panorama.IsStereo = request.IsStereo;
                panorama.ProjectName = request.ProjectName;
                panorama.UserId = request.UserId;
                panorama.Width = request.Width;
                panorama.Height = request.Height;
                panorama.Camera = request.Camera;
                return Results.Ok(panorama);
            });

            // Tours
            account.MapPost("panorama-tour", (HttpContext c, CreatePanoramaTourRequest request) =>
            {
                var tour = new PanoramaTour
                {
                    PanoramaTourGuid = Guid.NewGuid(),
                    Name = request.Name,
                    TourMode = request.TourMode,
                    TourPanoramas = request.ReferencePanoramas
                        .Where(r => panoramas.Mine(c, r.Guid) != null)
                        .OrderBy(r => r.Index)
                        .Select(r => new TourPanorama { Index = r.Index, PanoramaMetaData = panoramas.Mine(c, r.Guid) })
                        .ToList()
                };
                tours[tour.PanoramaTourGuid] = (Account(c), tour);
                return tour;
            });
            account.MapGet("panorama-tour", (HttpContext c) => tours.AllMine(c));
            account.MapGet("panorama-tour/{guid:guid}", (HttpContext c, Guid guid) => OkOrNotFound(tours.Mine(c, guid)));

            // Import and migration
            account.MapPost("panorama-migration", (HttpContext c, MigrationRequest request) =>
            {
                var panorama = new AccountPanoramaServerStateWithMigrationData
                {
                    PanoramaGuid = Guid.NewGuid(),
                    Title = request.Title,
                    ProjectName = request.ProjectName,
                    Width = request.Width,
                    Height = request.Height,
                    Camera = request.Camera
                };
                images[$"{panorama.PanoramaGuid}/thumbnail"] = request.Thubmnail;
                return Results.Created(Url(c, $"account-panorama/{panorama.PanoramaGuid}"), Register(c, panorama));
            });
            account.MapPut("panorama-migration/existing", (HttpContext c, MigrationUpdateRequest request) =>
            {
                if (panoramas.Mine(c, request.ExistingPanoramaGuid) == null) return Results.NotFound();
                panoramaMigrations[request.OldPanoramaGuid] = (Account(c), new MigrationStateResponse
                {
                    MigratedGuid = request.ExistingPanoramaGuid, MigrationState = ChaosMigrationState.Migrated
                });
                return Results.Ok();
            });
            MapChaosMigration<PanoramaMigrationRequest, AccountPanoramaServerStateWithMigrationData>(account,
                "chaos-panorama-migration", panoramas, panoramaMigrations, r => r.PanoramaGuid,
                (panorama, url) =>
                {
                    panorama.MigrationState = ChaosMigrationState.Migrated;
                    panorama.MigrationUrl = url;
                },
                (guid, state) => new ChaosPanoramaMigrationResult { PanoramaGuid = guid, MigrationState = state });
            MapChaosMigration<GalleryMigrationRequest, PanoramaTour>(account,
                "chaos-gallery-migration", tours, new Store<MigrationStateResponse>(), r => r.GalleryGuid,
                (tour, url) => tour.ChaosMigrationUrl = url,
                (guid, state) => new ChaosGalleryMigrationResult { GalleryGuid = guid, MigrationState = state });

            return app;
        }

        /// <summary>
        /// migrate-range, {guid} and state of one kind of item: an item of the account becomes
        /// Migrated under a new Guid; any other Guid stays NotMigrated.
        /// </summary>
        private static void MapChaosMigration<TRequest, TItem>(RouteGroupBuilder account, string prefix, Store<TItem> items,
            Store<MigrationStateResponse> migrations, Func<TRequest, Guid> guidOf, Action<TItem, string> setMigrationUrl,
            Func<Guid, ChaosMigrationState, object> result) where TItem : class
        {
            MigrationStateResponse State(HttpContext c, Guid guid) =>
                migrations.Mine(c, guid) ?? new MigrationStateResponse { MigrationState = ChaosMigrationState.NotMigrated };

            account.MapPost($"{prefix}/migrate-range", (HttpContext c, TRequest[] requests) => requests.Select(r =>
            {
                var guid = guidOf(r);
                var item = items.Mine(c, guid);
                if (item == null) return result(guid, ChaosMigrationState.NotMigrated);
                var migrated = new MigrationStateResponse { MigratedGuid = Guid.NewGuid(), MigrationState = ChaosMigrationState.Migrated };
                migrations[guid] = (Account(c), migrated);
                setMigrationUrl(item, Url(c, $"chaos/{migrated.MigratedGuid}"));
                return result(guid, migrated.MigrationState);
            }).ToList());
            account.MapGet($"{prefix}/{{guid:guid}}", (HttpContext c, Guid guid) => State(c, guid));
            account.MapPost($"{prefix}/state", (HttpContext c, [FromBody] Guid[] guids) => guids.Select(g => State(c, g)));
        }

        private static AccountPanoramaUploadData Upload(HttpContext c, Guid guid)
        {
            return new AccountPanoramaUploadData
            {
                Guid = guid,
                ImageUploadUrl = Url(c, $"images/{guid}/image"),
                ThumbnailUploadUrl = Url(c, $"images/{guid}/thumbnail")
            };
        }

        private static IResult OkOrNotFound(object value)
        {
            return value == null ? Results.NotFound() : Results.Ok(value);
        }

        private static string Url(HttpContext c, string path)
        {
            return $"{c.Request.Scheme}://{c.Request.Host}/{path}";
        }

        /// <summary>
        /// The account is the bearer token; null when there is none.
        /// </summary>
        private static string Account(HttpContext c)
        {
            var authorization = c.Request.Headers.Authorization.ToString();
            return authorization.StartsWith("Bearer ") && authorization.Length > 7 ? authorization.Substring(7) : null;
        }

        /// <summary>
        /// Items by Guid with the account that owns them.
        /// </summary>
        private class Store<T> : ConcurrentDictionary<Guid, (string Account, T Value)> where T : class
        {
            public T Mine(HttpContext c, Guid guid) =>
                TryGetValue(guid, out var entry) && entry.Account == Account(c) ? entry.Value : null;

            public IEnumerable<T> AllMine(HttpContext c) => Values.Where(e => e.Account == Account(c)).Select(e => e.Value);
        }
    }
}
