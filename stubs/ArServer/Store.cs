// Stand-in of the AR back end's database: the catalogue seeded from seed.json and the in-memory state
// (members, tokens, SMS codes, activation codes, favourites, scan history).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace ArServer
{
    public sealed class SeedData
    {
        public string latestVersion, updateText, updateLink;
        public long addTime;
        public List<SeedAlbum> albums;
    }

    public sealed class SeedAlbum
    {
        public string num, name, cateName, slogen, intro, copyright, buyLink;
        public bool recommend;
        public int viewCount, favCount;
        public List<SeedCard> cards;
    }

    public sealed class SeedCard
    {
        // cate: AR_MODEL, IMAGE, VIDEO or TRANSPARENCY_VIDEO; model (AR_MODEL): plain, anim, effects or path
        public string num, name, intro, cate, model, vrBackground;
        public bool free, download, isVr, outOfCard, audio;
    }

    public sealed class Member
    {
        public string Phone;
        public readonly HashSet<string> Activated = new HashSet<string>();
        public readonly List<string> Favourites = new List<string>();
        public readonly List<string> History = new List<string>();
    }

    public sealed class Store
    {
        public string AppKey = "YOUR_APP_KEY";
        public string AppSecret = "YOUR_APP_SECRET";
        // code -> album number; never seeded, no route adds one (tests may)
        public ConcurrentDictionary<string, string> ActivationCodes { get; } = new ConcurrentDictionary<string, string>();
        // phone -> last code sent
        public ConcurrentDictionary<string, string> SmsCodes { get; } = new ConcurrentDictionary<string, string>();
        // the app-store review flag /api/app/version/review answers (the app hides its help link while true)
        public bool Review;
        public readonly Dictionary<string, Member> Members = new Dictionary<string, Member>();
        public readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        public readonly SeedData Seed;

        public Store(string seedPath)
        {
            Seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(seedPath), new JsonSerializerOptions { IncludeFields = true });
        }

        public IEnumerable<SeedCard> Cards => Seed.albums.SelectMany(a => a.cards);

        public SeedAlbum Album(string num) => Seed.albums.FirstOrDefault(a => a.num == num);

        public SeedCard Card(string num) => Cards.FirstOrDefault(c => c.num == num);

        public Member ByToken(string token)
        {
            return token != null && Tokens.TryGetValue(token, out var phone) ? Members[phone] : null;
        }

        public bool Purchased(SeedAlbum album, Member m) => m != null && m.Activated.Contains(album.num);

        public bool Purchased(SeedCard card, Member m) => card.free || Seed.albums.Any(a => a.cards.Contains(card) && Purchased(a, m));
    }
}
