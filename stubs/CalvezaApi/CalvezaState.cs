// Stands in for the CALVEZA back end's data and rules: members, devices and sessions, content lists and their filters,
// elections and votes, baskets per session and SagePay payments (billing: unpaid unless a test marks a payment paid).
// JSON goes out with the Model's property names (PascalCase) and enum names (Refit 14 and Newtonsoft read both).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace CalvezaApi
{
    public record MemberIn(Guid DeviceGuid, string DeviceType, string Pin, string OldPin, string NewPin, string FirstName, string LastName,
        string EmailAddress, string StudentId, string MobileNumber, DateTime DateOfBirth, string PreRegistrationCode, string VerificationCode);
    public record DeviceInfoIn(string DeviceId, byte DeviceType);
    public record InviteIn(string SuppliedInfo);
    public record VoteCardIn(Pref[] Preferences);
    public record Pref(int CandidateId, int Preference);
    public record ProfileIn(SelfDef[] SelfDefinitions);
    public record SelfDef(int Id, string Name, bool IsMember);
    public record SyncIn(Line[] Items);
    public record Line(int ProductId, int Qty);
    public record CustomisationsIn(Answer[] Customisations);
    public record Answer(int ProductId, int CustomisationId, int ItemNumber, string Value);
    public record AgreementsIn(IdOnly[] Agreements, JsonObject EmergencyContactInfo);
    public record IdOnly(int Id);
    public record FulfilmentIn(int SelectedOption, IdOnly SelectedCollectionOption, DeliveryOption SelectedDeliveryOption, JsonObject DeliveryInformation);
    public record DeliveryOption(int ProductId);
    public record CustomerIn(string FirstName, string LastName, Address BillingAddress);
    public record Address(string Line1, string TownCity, string Postcode, string CountryCode);

    public class Custom { public int CustomisationId, MaxLength, SortOrder; public string Label; public bool IsRequired, IsPerItem, LimitToList; public string[] Values; }
    public class Product
    {
        public int Id, OrganisationId, Fulfilment; // Fulfilment: 1 collection, 2 delivery, 3 either
        public string Name, Type, RequirementText; public decimal Price; public int? PerPersonLimit; public bool EmergencyContact;
        public int[] Requires = new int[0], Agreements = new int[0]; public List<Custom> Customisations = new();
    }
    public class Member
    {
        public string Id = Guid.NewGuid().ToString("N"), FirstName, LastName, EmailAddress, StudentId, MobileNumber, Pin, DeviceToken;
        public DateTime DateOfBirth; public JsonNode PostalAddress; public List<JsonNode> Memberships = new(), Transactions = new();
    }
    public class Device { public Member Member; public string Code; public bool Verified; }
    public class Session { public string Id; public Member Member; public Guid Device; public DateTime Expiry; }
    public class Vote { public DateTime Date; public int[] Candidates; }
    public class Basket
    {
        public string TransactionId; public Dictionary<int, int> Lines = new(); public Dictionary<string, string> Answers = new();
        public HashSet<int> Agreed = new(); public JsonObject Contact, Delivery; public int SelectedOption, CollectionId, DeliveryProductId;
    }
    public class Payment { public string Id, SessionId, TransactionId; public Member Member; public decimal Total; public Dictionary<int, int> Lines; public bool Paid; }

    public class CalvezaState
    {
        static readonly JsonSerializerOptions Opt = new() { PropertyNameCaseInsensitive = true, IncludeFields = true };
        public JsonNode Data;
        public string BaseUrl = "http://127.0.0.1:5080";
        public Dictionary<string, string> SettingValues;
        public List<JsonNode> Orgs, News, Events, Elections, Posts, Students;
        public Dictionary<int, Product> Products;
        public Dictionary<Guid, Device> Devices = new();
        public Dictionary<string, Session> Sessions = new();
        public Dictionary<string, JsonNode> Invites = new();   // invite code -> student record (or the request)
        public List<string> InviteRequests = new();
        public Dictionary<(string member, int post), Vote> Votes = new();
        public HashSet<(string member, int election)> TermsAccepted = new();
        public Dictionary<(string member, int election), HashSet<int>> Profiles = new();
        public Dictionary<string, Basket> Baskets = new();   // per session
        public Dictionary<string, Payment> Payments = new();
        readonly Random random = new();
        int nextTransaction = 1000;

        public CalvezaState(string dataFile)
        {
            Data = JsonNode.Parse(File.ReadAllText(dataFile));
            List<JsonNode> Arr(string k) => Data[k].AsArray().ToList();
            (Orgs, News, Events, Elections, Posts, Students) = (Arr("Organisations"), Arr("News"), Arr("Events"), Arr("Elections"), Arr("Posts"), Arr("Students"));
            SettingValues = Data["Settings"].Deserialize<Dictionary<string, string>>();
            Products = Data["Products"].Deserialize<List<Product>>(Opt).ToDictionary(p => p.Id);
            foreach (var s in Students.Where(s => s["InviteCode"] != null)) Invites[Str(s["InviteCode"])] = s;
            void Type(List<JsonNode> l, int id, string name) { foreach (var i in l) { i["ContentType"] = new JsonObject { ["Id"] = id, ["Name"] = name }; if (i["OrganisationId"] != null) i["Organisation"] = Org(Int(i["OrganisationId"])); } }
            Type(News, 1, "NewsArticle"); Type(Events, 2, "EventDetail"); Type(Orgs, 3, "Organisation"); Type(Elections, 18, "Election");
            foreach (var e in Events)
            {
                var t = new JsonArray(e["TicketIds"].AsArray().Select(id => Products[Int(id)]).Select(p => (JsonNode)new JsonObject
                { ["Id"] = p.Id, ["ContentType"] = new JsonObject { ["Id"] = 2, ["Name"] = "Ticket" }, ["Description"] = p.Name, ["TicketType"] = p.Type, ["Price"] = p.Price, ["PerPersonLimit"] = p.PerPersonLimit, ["ImageUrl"] = "/img/ticket.png" }).ToArray());
                (e["Tickets"], e["HasTickets"], e["TicketAvailabilityMessage"]) = (t, t.Count > 0, t.Count > 0 ? "Tickets available" : "No tickets");
            }
            foreach (var o in Orgs)
                o["Memberships"] = new JsonArray(Products.Values.Where(p => p.Type == "Membership" && p.OrganisationId == Int(o["Id"])).Select(p => (JsonNode)new JsonObject
                { ["Id"] = p.Id, ["ContentType"] = new JsonObject { ["Id"] = 3, ["Name"] = "Membership" }, ["Description"] = p.Name, ["Price"] = p.Price, ["ImageUrl"] = "/img/membership.png" }).ToArray());
        }

        public static string Str(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s) ? s : n?.ToString();
        public static int Int(JsonNode n) => n == null ? 0 : n.GetValue<int>();
        JsonObject Org(int id) => new() { ["Id"] = id, ["Name"] = Str(Orgs.FirstOrDefault(o => Int(o["Id"]) == id)?["Name"]) };
        static IResult Text(int code, string message) => Results.Text(message, "text/plain", null, code);

        // ---- application
        public IResult Settings() => Results.Ok(new
        {
            Hash = "1",
            Settings = SettingValues.Append(new("BaseUrl", BaseUrl)).Select(kv => new { Name = kv.Key, Setting = kv.Value.StartsWith("/") ? BaseUrl + kv.Value : kv.Value, IsEncrypted = false }),
            FormFields = Data["FormFields"]
        });

        public IResult Home()
        {
            var all = News.Concat(Events).Concat(Orgs).Concat(Elections).ToList();
            var featured = all.FirstOrDefault(i => i["Featured"]?.GetValue<bool>() == true);
            return Results.Ok(new { Hash = "1", Featured = featured, Items = all.Where(i => i != featured && i["PublishDate"] != null).OrderByDescending(i => Str(i["PublishDate"])).Take(10) });
        }

        // ---- content lists: Refit sends a {dynamicParams} string escaped whole (organisationId%3D0%26take%3D20)
        public static Dictionary<string, string> Query(HttpRequest r)
        {
            var q = r.QueryString.Value?.TrimStart('?') ?? "";
            if (!q.Contains('=')) q = Uri.UnescapeDataString(q);
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in q.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
                d[p[0]] = p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "";
            return d;
        }

        public IResult List(List<JsonNode> items, HttpRequest r) => Results.Ok(new { Hash = "", Items = Filter(items, Query(r)) });

        public List<JsonNode> Filter(IEnumerable<JsonNode> items, Dictionary<string, string> q)
        {
            if (q.TryGetValue("containsText", out var t) && t != "")
                items = items.Where(i => new[] { "Title", "Name", "Description", "Leader", "ShortDescription" }.Any(k => Str(i[k])?.Contains(t, StringComparison.OrdinalIgnoreCase) == true));
            if (q.TryGetValue("organisationId", out var o) && int.TryParse(o, out var org) && org > 0)
            {
                var kids = string.Equals(q.GetValueOrDefault("includeChildOrganisations"), "true", StringComparison.OrdinalIgnoreCase);
                items = items.Where(i => Under(i["ParentId"] != null ? Int(i["ParentId"]) : Int(i["OrganisationId"]), org, kids));
            }
            if (q.TryGetValue("lat", out var la) && q.TryGetValue("lng", out var ln) && double.TryParse(la, out var lat) && double.TryParse(ln, out var lng))
                items = items.Where(i => i["Location"]?["Latitude"] != null).Select(i =>
                {
                    var c = i.DeepClone();
                    c["Location"]["Distance"] = Math.Round((decimal)Miles(lat, lng, (double)c["Location"]["Latitude"], (double)c["Location"]["Longitude"]), 1);
                    return c;
                }).OrderBy(c => (decimal)c["Location"]["Distance"]);
            int.TryParse(q.GetValueOrDefault("skip"), out var skip);
            return items.Skip(skip).Take(int.TryParse(q.GetValueOrDefault("take"), out var take) && take > 0 ? take : int.MaxValue).ToList();
        }

        bool Under(int owner, int org, bool kids) =>
            owner == org || kids && owner > 0 && Under(Int(Orgs.FirstOrDefault(o => Int(o["Id"]) == owner)?["ParentId"]), org, true);

        static double Miles(double la1, double lo1, double la2, double lo2)
        {
            double R(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(R(la2 - la1) / 2), 2) + Math.Cos(R(la1)) * Math.Cos(R(la2)) * Math.Pow(Math.Sin(R(lo2 - lo1) / 2), 2);
            return 3958.8 * 2 * Math.Asin(Math.Sqrt(a));
        }

        public IResult Detail(List<JsonNode> items, int id) => items.FirstOrDefault(i => Int(i["Id"]) == id) is { } i ? Results.Ok(new { Hash = "", Item = i }) : Results.NotFound();

        // ---- members
        public Session SessionOf(HttpContext c)
        {
            var id = c.Request.Headers["Session-id"].FirstOrDefault() ?? c.Request.Headers["SessionId"].FirstOrDefault();
            return id != null && Sessions.TryGetValue(id, out var s) && s.Expiry > DateTime.UtcNow ? s : null;
        }

        string NewCode(Member m)
        {
            var code = random.Next(100000, 1000000).ToString();
            Console.WriteLine($"[SMS to {m.MobileNumber}] Your CALVEZA verification code is {code}");
            return code;
        }

        static bool PinOk(string pin) => pin?.Length >= 4 && pin.All(char.IsDigit);

        public IResult Register(MemberIn m)
        {
            if (m.DeviceGuid == Guid.Empty || new[] { m.FirstName, m.LastName, m.EmailAddress, m.MobileNumber }.Any(string.IsNullOrWhiteSpace) || !PinOk(m.Pin))
                return Text(400, "Please give your first name, last name, e-mail address, mobile number and a PIN of at least 4 digits.");
            var student = Students.FirstOrDefault(s => Str(s["StudentId"]) == m.StudentId);
            if (SettingValues.GetValueOrDefault("RegistrationScheme") == "DataValidation" && (student == null
                || !string.Equals(Str(student["LastName"]), m.LastName, StringComparison.OrdinalIgnoreCase) || DateTime.Parse(Str(student["DateOfBirth"])).Date != m.DateOfBirth.Date))
                return Text(400, "Your details do not match our records.");
            var member = Devices.Values.Select(d => d.Member).FirstOrDefault(x => x.StudentId == m.StudentId && m.StudentId != null || x.EmailAddress == m.EmailAddress) ?? FromStudent(student);
            (member.FirstName, member.LastName, member.EmailAddress, member.MobileNumber, member.Pin, member.DateOfBirth, member.StudentId) =
                (m.FirstName, m.LastName, m.EmailAddress, m.MobileNumber, m.Pin, m.DateOfBirth, m.StudentId);
            Devices[m.DeviceGuid] = new Device { Member = member, Code = NewCode(member) };
            return Results.Ok();
        }

        Member FromStudent(JsonNode s)
        {
            var m = new Member();
            if (s == null) return m;
            (m.FirstName, m.LastName, m.EmailAddress, m.StudentId, m.MobileNumber, m.PostalAddress) =
                (Str(s["FirstName"]), Str(s["LastName"]), Str(s["EmailAddress"]), Str(s["StudentId"]), Str(s["MobileNumber"]), s["PostalAddress"]?.DeepClone());
            m.DateOfBirth = s["DateOfBirth"] != null ? DateTime.Parse(Str(s["DateOfBirth"])) : default;
            m.Memberships.AddRange(s["Memberships"]?.AsArray().Select(x => x.DeepClone()) ?? new JsonNode[0]);
            m.Transactions.AddRange(s["Transactions"]?.AsArray().Select(x => x.DeepClone()) ?? new JsonNode[0]);
            return m;
        }

        public IResult PreRegister(MemberIn m)
        {
            if (m.PreRegistrationCode == null || !Invites.TryGetValue(m.PreRegistrationCode.Trim(), out var invite)) return Text(400, "The invitation code is not valid.");
            var mobile = Str(invite["MobileNumber"]);
            if (mobile != null && Digits(mobile) != Digits(m.MobileNumber)) return Text(400, "The mobile number does not match the invitation.");
            if (!PinOk(m.Pin) || m.DeviceGuid == Guid.Empty) return Text(400, "Please choose a PIN of at least 4 digits.");
            Invites.Remove(m.PreRegistrationCode.Trim());
            var member = Devices.Values.Select(d => d.Member).FirstOrDefault(x => x.StudentId != null && x.StudentId == Str(invite["StudentId"])) ?? FromStudent(invite);
            (member.Pin, member.MobileNumber) = (m.Pin, m.MobileNumber);
            Devices[m.DeviceGuid] = new Device { Member = member, Verified = true };
            return Results.Ok(NewSession(member, m.DeviceGuid));
        }

        static string Digits(string s) => new((s ?? "").Where(char.IsDigit).ToArray());

        public IResult Verify(MemberIn m)
        {
            if (!Devices.TryGetValue(m.DeviceGuid, out var d)) return Text(404, "This device is not registered.");
            if (d.Verified || d.Code != m.VerificationCode?.Trim()) return Text(400, "The verification code is not correct.");
            d.Verified = true;
            return Results.Ok();
        }

        public IResult Resend(MemberIn m)
        {
            if (!Devices.TryGetValue(m.DeviceGuid, out var d) || d.Verified) return Text(404, "This device is not waiting for a code.");
            d.Code = NewCode(d.Member);
            return Results.Ok();
        }

        object NewSession(Member m, Guid device)
        {
            var s = new Session { Id = Guid.NewGuid().ToString("N"), Member = m, Device = device, Expiry = DateTime.UtcNow.AddDays(1) };
            Sessions[s.Id] = s;
            return new { SessionId = s.Id, SessionExpiry = s.Expiry, Message = (string)null };
        }

        // MemberModel.Login shows the Message of a 200 answer without session (a wrong PIN) or the text of a refusal (an unknown device).
        public IResult Login(MemberIn m)
        {
            if (!Devices.TryGetValue(m.DeviceGuid, out var d)) return Text(400, "This device is not registered. Please register again.");
            string error = !d.Verified ? "Please verify this device with the code we sent you."
                : d.Member.Pin != m.Pin ? "The PIN is not correct." : null;
            return Results.Ok(error != null ? new { SessionId = (string)null, SessionExpiry = default(DateTime), Message = error } : NewSession(d.Member, m.DeviceGuid));
        }

        public IResult ChangePin(Session s, MemberIn m)
        {
            if (s.Member.Pin != m.OldPin) return Text(400, "The current PIN is not correct.");
            if (!PinOk(m.NewPin)) return Text(400, "The new PIN needs at least 4 digits.");
            s.Member.Pin = m.NewPin;
            Sessions.Remove(s.Id);
            return Results.Ok(NewSession(s.Member, s.Device));
        }

        public IResult Logout(HttpContext c)
        {
            if (SessionOf(c) is { } s) { Sessions.Remove(s.Id); Baskets.Remove(s.Id); }
            return Results.Ok();
        }

        public IResult Details(Session s)
        {
            var m = s.Member;
            return Results.Ok(new { m.StudentId, m.FirstName, m.LastName, m.EmailAddress, m.MobileNumber, m.DateOfBirth, m.PostalAddress });
        }

        public IResult RequestInvite(string info)
        {
            if (string.IsNullOrWhiteSpace(info)) return Text(400, "Please tell us your student ID or e-mail address.");
            InviteRequests.Add(info);
            var code = "INV" + random.Next(10000, 100000);
            Invites[code] = Students.FirstOrDefault(s => Str(s["StudentId"]) == info.Trim() || string.Equals(Str(s["EmailAddress"]), info.Trim(), StringComparison.OrdinalIgnoreCase)) ?? new JsonObject();
            Console.WriteLine($"[Invitation to {info}] Your CALVEZA invitation code is {code}");
            return Results.Text("Thank you. We have your request and will send you an invitation code.");
        }

        // ---- voting
        JsonNode Election(int id) => Elections.FirstOrDefault(e => Int(e["Id"]) == id);
        IEnumerable<JsonNode> PostsOf(int election) => Posts.Where(p => Int(p["ElectionId"]) == election);

        (string status, string text, DateTime? date) VoterStatus(Session s, JsonNode e, JsonNode post)
        {
            if (Votes.TryGetValue((s.Member.Id, Int(post["Id"])), out var v)) return ("AlreadyVoted", "You have voted", v.Date);
            if (Str(e["Polling"]["Status"]) != "Open") return ("None", "Voting is not open", null);
            var need = Int(post["SelfDefinitionId"]);
            if (need > 0 && !(Profiles.GetValueOrDefault((s.Member.Id, Int(e["Id"])))?.Contains(need) ?? false))
                return ("NotEligible", "Only open to those who define as " + Str(e["SelfDefinitions"].AsArray().First(d => Int(d["Id"]) == need)["Name"]), null);
            return ("Eligible", "You can vote", null);
        }

        public IResult ElectionItem(Session s, int id)
        {
            if (Election(id) is not { } e) return Results.NotFound();
            var terms = Str(e["TermsText"]);
            return Results.Ok(new
            {
                Id = id, Title = Str(e["Title"]), Description = Str(e["Description"]), HowToStandUrl = BaseUrl + Str(e["HowToStandUrl"]), VotingCompletionMessage = Str(e["VotingCompletionMessage"]),
                ImageUrl = Str(e["ImageUrl"]), Polling = e["Polling"], Status = e["Status"], Terms = new { Text = terms },
                TermsRequireAcceptance = terms != null && !TermsAccepted.Contains((s.Member.Id, id)), ReviewedProfile = Profiles.ContainsKey((s.Member.Id, id)),
                Posts = PostsOf(id).Select(p => VoterStatus(s, e, p) is var v ? new
                {
                    Id = Int(p["Id"]), Title = Str(p["Title"]), Description = Str(p["Description"]), Candidates = p["Candidates"].AsArray().Count, Places = Int(p["Places"]),
                    VoterStatus = new { Status = v.status, Description = v.text, VoteDate = v.date }
                } : null)
            });
        }

        public IResult AcceptTerms(Session s, int id)
        {
            if (Election(id) == null) return Results.NotFound();
            TermsAccepted.Add((s.Member.Id, id));
            return Results.Ok();
        }

        public IResult Ballot(Session s, int id, int postId, bool toVote)
        {
            if (Election(id) is not { } e || PostsOf(id).FirstOrDefault(p => Int(p["Id"]) == postId) is not { } p) return Results.NotFound();
            if (toVote && VoterStatus(s, e, p) is var v && v.status != "Eligible") return Text(403, v.text);
            var c = p["Candidates"].AsArray();
            return Results.Ok(new
            {
                Id = postId, Title = Str(p["Title"]), Description = Str(p["Description"]), Places = Int(p["Places"]), BallotType = Str(p["BallotType"]), Rubric = Str(p["Rubric"]),
                AbstentionConfirmationText = Str(p["AbstentionConfirmationText"]), Candidates = c,
                ManifestoOptions = new { HasManifesto = c.Any(x => x["Manifesto"] != null), ViewOption = "AppView" }
            });
        }

        public IResult Vote(Session s, int id, int postId, VoteCardIn card)
        {
            if (Election(id) is not { } e || PostsOf(id).FirstOrDefault(p => Int(p["Id"]) == postId) is not { } post) return Results.NotFound();
            var status = VoterStatus(s, e, post);
            if (status.status != "Eligible") return Text(409, status.status == "AlreadyVoted" ? "You have already voted for this post." : status.text);
            var ids = post["Candidates"].AsArray().Select(c => Int(c["Id"])).ToHashSet();
            var prefs = (card?.Preferences ?? new Pref[0]).OrderBy(x => x.Preference).Select(x => x.CandidateId).ToArray();
            if (prefs.Any(x => !ids.Contains(x)) || prefs.Distinct().Count() != prefs.Length || Str(post["BallotType"]) == "Fptp" && prefs.Length > Int(post["Places"]))
                return Text(400, "The ballot is not valid for this post.");
            Votes[(s.Member.Id, postId)] = new Vote { Date = DateTime.UtcNow, Candidates = prefs };
            var posts = PostsOf(id).ToList();
            var open = posts.Skip(posts.IndexOf(post) + 1).Concat(posts.Take(posts.IndexOf(post))).FirstOrDefault(p => VoterStatus(s, e, p).status == "Eligible");
            return Results.Ok(new { Status = "Your vote has been recorded.", NextId = open == null ? (int?)null : Int(open["Id"]) });
        }

        public IResult Profile(Session s, int id)
        {
            if (Election(id) is not { } e) return Results.NotFound();
            var mine = Profiles.GetValueOrDefault((s.Member.Id, id)) ?? new HashSet<int>();
            return Results.Ok(new
            {
                HelpText = Str(e["ProfileHelpText"]),
                SelfDefinitions = e["SelfDefinitions"].AsArray().Select(d => new { Id = Int(d["Id"]), Name = Str(d["Name"]), IsMember = mine.Contains(Int(d["Id"])) })
            });
        }

        public IResult SaveProfile(Session s, int id, ProfileIn p)
        {
            if (Election(id) is not { } e) return Results.NotFound();
            var known = e["SelfDefinitions"].AsArray().Select(d => Int(d["Id"])).ToHashSet();
            Profiles[(s.Member.Id, id)] = (p?.SelfDefinitions ?? new SelfDef[0]).Where(d => d.IsMember && known.Contains(d.Id)).Select(d => d.Id).ToHashSet();
            return Results.Ok();
        }

        public IResult Manifesto(int candidateId)
        {
            foreach (var p in Posts)
                if (p["Candidates"].AsArray().FirstOrDefault(c => Int(c["Id"]) == candidateId) is { } c)
                    return Results.Ok(new { Id = candidateId, Name = Str(c["Name"]), Slate = c["Slate"], Post = new { Id = Int(p["Id"]), Title = Str(p["Title"]), Name = Str(p["Title"]) }, Manifesto = c["Manifesto"] });
            return Results.NotFound();
        }

        // ---- basket, per session
        Basket B(Session s) => Baskets.TryGetValue(s.Id, out var b) ? b : Baskets[s.Id] = new Basket { TransactionId = (nextTransaction++).ToString() };
        IEnumerable<Product> InBasket(Basket b) => b.Lines.Keys.Select(id => Products[id]);

        // item status: 1 added, 2 needs further products, 3 refused
        (int status, string message) ItemStatus(Basket b, Product p, int qty) =>
            p.PerPersonLimit is int l && qty > l ? (3, $"You can buy at most {l} of {p.Name}.")
            : p.Requires.Length > 0 && !p.Requires.Any(b.Lines.ContainsKey) ? (2, p.RequirementText ?? $"{p.Name} needs another product in your basket.")
            : (1, $"{p.Name} is in your basket.");

        object Item(Basket b, Product p, int qty) => ItemStatus(b, p, qty) is var st ? new
        {
            LineTotal = p.Price * qty, ProductId = p.Id, ProductName = p.Name, Qty = qty, Status = st.status, StatusMessage = st.message, UnitPrice = p.Price,
            ProductType = new { Code = p.Type, Name = p.Type, IsDeletable = true, IsUpdateable = p.Type == "Ticket" }
        } : null;

        List<(Product p, Custom c, int n, string key)> Asked(Basket b) => (from l in b.Lines let p = Products[l.Key] from c in p.Customisations
                                                                           from n in Enumerable.Range(1, c.IsPerItem ? l.Value : 1) select (p, c, n, $"{p.Id}/{c.CustomisationId}/{n}")).ToList();
        int Required(Basket b) => InBasket(b).Aggregate(0, (r, p) => r | p.Fulfilment);
        decimal DeliveryCharge(Basket b) => b.SelectedOption == 2 && (Required(b) & 2) != 0 ? Convert.ToDecimal(Data["DeliveryOptions"].AsArray().FirstOrDefault(o => Int(o["ProductId"]) == b.DeliveryProductId)?["UnitPrice"]?.GetValue<double>() ?? 0) : 0;
        bool CustomisationsValid(Basket b) => Asked(b).All(a => !a.c.IsRequired || !string.IsNullOrEmpty(b.Answers.GetValueOrDefault(a.key)));
        bool SubmissionsValid(Basket b) => InBasket(b).SelectMany(p => p.Agreements).All(b.Agreed.Contains)
            && (!InBasket(b).Any(p => p.EmergencyContact) || !string.IsNullOrWhiteSpace(Str(b.Contact?["Name"])) && !string.IsNullOrWhiteSpace(Str(b.Contact?["PhoneNumber"])));
        bool FulfilmentValid(Basket b) => Required(b) is var r && (r == 0 || b.SelectedOption == 1 && (r & 1) != 0 && b.CollectionId > 0
            || b.SelectedOption == 2 && (r & 2) != 0 && b.Delivery != null && b.DeliveryProductId > 0);

        public object BasketOf(Session s, IEnumerable<object> refused)
        {
            var b = B(s);
            var states = b.Lines.Select(l => ItemStatus(b, Products[l.Key], l.Value)).ToList();
            bool items = b.Lines.Count > 0, req = states.All(x => x.status != 2), cust = CustomisationsValid(b), sub = SubmissionsValid(b), ful = FulfilmentValid(b);
            var message = states.FirstOrDefault(x => x.status != 1).message ?? (!items ? "Your basket is empty." : !cust ? "Please answer the questions about your items."
                : !sub ? "Please accept the agreements and give an emergency contact." : !ful ? "Please choose collection or delivery." : "Your basket is ready for checkout.");
            return new
            {
                Items = (refused ?? new object[0]).Concat(b.Lines.Select(l => Item(b, Products[l.Key], l.Value))).ToList(),
                LastUpdated = DateTime.UtcNow, Total = b.Lines.Sum(l => Products[l.Key].Price * l.Value) + DeliveryCharge(b), b.TransactionId, StatusMessage = message,
                Status = new
                {
                    CustomisationsValid = cust, FulfilmentValid = ful, HasCustomisations = Asked(b).Count > 0, HasFulfilment = Required(b) > 0, HasItems = items,
                    HasRequirements = InBasket(b).Any(p => p.Requires.Length > 0), HasSubmissions = InBasket(b).Any(p => p.Agreements.Length > 0 || p.EmergencyContact),
                    IsOpen = true, IsReadyForCheckout = items && req && cust && sub && ful, Message = message, RequirementsMet = req, SubmissionsValid = sub
                }
            };
        }

        public object Sync(Session s, SyncIn req)
        {
            var b = B(s);
            var old = new Dictionary<int, int>(b.Lines);
            var refused = new List<object>();
            b.Lines.Clear();
            foreach (var l in (req?.Items ?? new Line[0]).Where(l => l.Qty > 0))
                if (!Products.TryGetValue(l.ProductId, out var p)) refused.Add(new { ProductId = l.ProductId, l.Qty, Status = 3, StatusMessage = "This product is not for sale.", ProductType = new { IsDeletable = true } });
                else if (ItemStatus(b, p, l.Qty).status == 3) { refused.Add(Item(b, p, l.Qty)); if (old.TryGetValue(p.Id, out var q)) b.Lines[p.Id] = q; }
                else b.Lines[p.Id] = l.Qty;
            return BasketOf(s, refused);
        }

        public IResult Requirements(int productId)
        {
            if (!Products.TryGetValue(productId, out var p)) return Results.NotFound();
            return Results.Ok(new
            {
                QualifyingProducts = p.Requires.Select(id => Products[id]).Select(q => new { q.Id, ProductId = q.Id, q.Name, q.Price, UnitPrice = q.Price }),
                Requirements = p.Requires.Select(id => new { OptionCode = id.ToString(), Requirement = Products[id].Name, RequirementType = 1 }),
                StatusMessage = p.RequirementText
            });
        }

        public IResult Customisations(Session s)
        {
            var b = B(s);
            return Results.Ok(new
            {
                Customisations = Asked(b).Select(a => new
                {
                    a.c.CustomisationId, a.c.IsPerItem, a.c.IsRequired, ItemNumber = a.n, a.c.Label, a.c.LimitToList, a.c.MaxLength, ProductId = a.p.Id,
                    ProductName = a.p.Name, a.c.SortOrder, Value = b.Answers.GetValueOrDefault(a.key), a.c.Values
                }), b.TransactionId
            });
        }

        public IResult Customise(Session s, CustomisationsIn answers)
        {
            var b = B(s);
            var asked = Asked(b).ToDictionary(a => a.key);
            List<Answer> updated = new(), issues = new(), unmatched = new();
            foreach (var a in answers?.Customisations ?? new Answer[0])
                if (!asked.TryGetValue($"{a.ProductId}/{a.CustomisationId}/{a.ItemNumber}", out var q)) unmatched.Add(a);
                else if (!string.IsNullOrEmpty(a.Value) && (q.c.LimitToList && !q.c.Values.Contains(a.Value) || q.c.MaxLength > 0 && a.Value.Length > q.c.MaxLength)) issues.Add(a);
                else { b.Answers[q.key] = a.Value; updated.Add(a); }
            var ok = issues.Count == 0 && CustomisationsValid(b);
            return Results.Ok(new
            {
                Message = ok ? "Thank you." : issues.Count > 0 ? $"Please check your answer to {asked[$"{issues[0].ProductId}/{issues[0].CustomisationId}/{issues[0].ItemNumber}"].c.Label}." : "Please answer every required question.",
                Result = new { ItemsUpdated = updated, ItemsWithIssues = issues, NonMatchingItems = unmatched }, Status = ok ? 0 : 1, TransactionId = int.Parse(b.TransactionId)
            });
        }

        public IResult Submissions(Session s)
        {
            var b = B(s);
            var contact = InBasket(b).Any(p => p.EmergencyContact) ? Data["EmergencyContact"].DeepClone().AsObject() : null;
            if (contact != null && b.Contact != null) foreach (var k in new[] { "Name", "PhoneNumber", "EmailAddress", "Relationship" }) contact[k] = b.Contact[k]?.DeepClone();
            return Results.Ok(new
            {
                Agreements = InBasket(b).SelectMany(p => p.Agreements).Distinct().Select(id => Data["Agreements"].AsArray().First(a => Int(a["Id"]) == id)).Select(a => new
                { Id = Int(a["Id"]), SubmissionId = Int(a["Id"]), Title = Str(a["Title"]), Text = Str(a["Text"]), ConfirmationText = Str(a["ConfirmationText"]), RequiresAgreement = !b.Agreed.Contains(Int(a["Id"])) }),
                EmergencyContactInfo = contact, b.TransactionId
            });
        }

        public IResult Submit(Session s, AgreementsIn a)
        {
            var b = B(s);
            var needed = InBasket(b).SelectMany(p => p.Agreements).ToHashSet();
            foreach (var x in a?.Agreements ?? new IdOnly[0]) if (needed.Contains(x.Id)) b.Agreed.Add(x.Id);
            if (a?.EmergencyContactInfo != null && InBasket(b).Any(p => p.EmergencyContact)) b.Contact = (JsonObject)a.EmergencyContactInfo.DeepClone();
            var ok = SubmissionsValid(b);
            return Results.Ok(new
            {
                SubmissionRequirementStatus = new { Status = ok ? 2 : 1, Message = ok ? "Thank you." : needed.All(b.Agreed.Contains) ? "Please give an emergency contact's name and phone number." : "Please accept every agreement." },
                TransactionId = int.Parse(b.TransactionId)
            });
        }

        public IResult Fulfilment(Session s)
        {
            var b = B(s);
            var r = Required(b);
            var delivery = Data["DeliveryOptions"].AsArray();
            return Results.Ok(new
            {
                AvailableCollectionOptions = (r & 1) != 0 ? Data["CollectionOptions"] : new JsonArray(),
                AvailableDeliveryOptions = (r & 2) != 0 ? delivery : new JsonArray(),
                DeliveryInformation = b.Delivery,
                Status = new { DeliveryInfoPresent = b.Delivery != null, DeliveryOptionsValid = b.DeliveryProductId > 0, IsValid = FulfilmentValid(b), RequiredOption = r, b.SelectedOption },
                b.TransactionId, b.SelectedOption,
                SelectedDeliveryOption = delivery.FirstOrDefault(o => Int(o["ProductId"]) == b.DeliveryProductId),
                SelectedCollectionOption = Data["CollectionOptions"].AsArray().FirstOrDefault(o => Int(o["Id"]) == b.CollectionId),
                StatusMessage = r == 0 ? "Nothing in your basket needs collecting or delivering." : FulfilmentValid(b) ? "Thank you." : "Please choose collection or delivery."
            });
        }

        public IResult Fulfil(Session s, FulfilmentIn f)
        {
            var b = B(s);
            var r = Required(b);
            if (f.SelectedOption == 1)
            {
                var id = f.SelectedCollectionOption?.Id ?? 0;
                if ((r & 1) == 0 || !Data["CollectionOptions"].AsArray().Any(o => Int(o["Id"]) == id)) return Text(400, "Collection is not possible for this basket.");
                (b.SelectedOption, b.CollectionId) = (1, id);
            }
            else if (f.SelectedOption == 2)
            {
                if ((r & 2) == 0) return Text(400, "Delivery is not possible for this basket.");
                if (f.DeliveryInformation is { } d)
                {
                    var a = d["Address"];
                    if (new[] { d["Addressee"], a?["Line1"], a?["Postcode"] }.Any(x => string.IsNullOrWhiteSpace(Str(x)))
                        || !Data["Countries"].AsArray().Any(c => Str(c["Code"]) == Str(a["CountryCode"])))
                        return Text(400, "Please give the addressee, first address line, postcode and country.");
                    b.Delivery = (JsonObject)d.DeepClone();
                }
                if (f.SelectedDeliveryOption is { } o)
                {
                    if (!Data["DeliveryOptions"].AsArray().Any(x => Int(x["ProductId"]) == o.ProductId)) return Text(400, "Please choose a delivery option.");
                    b.DeliveryProductId = o.ProductId;
                }
                b.SelectedOption = 2;
            }
            else return Text(400, "Please choose collection or delivery.");
            return Fulfilment(s);
        }

        // ---- payments: SagePay is billing, a plain stand-in that answers unpaid unless a test marks the payment paid
        public IResult RegisterPayment(Session s, CustomerIn c)
        {
            var b = B(s);
            if (new[] { c?.FirstName, c?.LastName, c?.BillingAddress?.Line1, c?.BillingAddress?.Postcode }.Any(string.IsNullOrWhiteSpace))
                return Text(400, "Please give your name and billing address.");
            if (!FulfilmentValid(b) || !SubmissionsValid(b) || !CustomisationsValid(b) || b.Lines.Count == 0 || b.Lines.Any(l => ItemStatus(b, Products[l.Key], l.Value).status != 1))
                return Text(400, "Your basket is not ready for checkout.");
            var p = new Payment
            {
                Id = Guid.NewGuid().ToString("N"), SessionId = s.Id, Member = s.Member, TransactionId = b.TransactionId,
                Lines = new(b.Lines), Total = b.Lines.Sum(l => Products[l.Key].Price * l.Value) + DeliveryCharge(b)
            };
            Payments[p.Id] = p;
            return Results.Ok(new { PaymentId = p.Id, PaymentUrl = $"{BaseUrl}/sagepay/pay?paymentId={p.Id}" });
        }

        /// <summary>
        /// This page only shows the total and vendor name and takes no card details, so a payment
        /// stays unpaid until MarkPaid sets it. SagePay's hosted payment page collects and charges
        /// the card.
        /// </summary>
        public IResult PaymentPage(string id) => Payments.TryGetValue(id ?? "", out var p)
            ? Results.Content($"<html><body>SagePay stand-in: pay {p.Total:0.00} GBP to {SettingValues.GetValueOrDefault("SagePayVendorName")}. No payment is taken here.</body></html>", "text/html")
            : Results.NotFound();

        public IResult PaymentStatus(Session s, string id)
        {
            if (!Payments.TryGetValue(id ?? "", out var p) || p.Member != s.Member) return Results.NotFound();
            return Results.Ok(new
            {
                PaymentId = p.Id, Status = p.Paid ? "OK" : "UNPAID", Successful = p.Paid, p.TransactionId,
                StatusDescription = p.Paid ? "Thank you, your payment has been received." : "The payment has not been made."
            });
        }

        public void MarkPaid(string id)
        {
            var p = Payments[id];
            if (p.Paid) return;
            p.Paid = true;
            var now = DateTime.UtcNow;
            p.Member.Transactions.Add(JsonSerializer.SerializeToNode(new
            {
                Items = p.Lines.Select(l => Products[l.Key]).Select(x => new { LineTotal = x.Price * p.Lines[x.Id], Product = new { x.Id, ProductId = x.Id, x.Name, x.Price, UnitPrice = x.Price }, Qty = p.Lines[x.Id] }),
                ShopName = "CALVEZA Shop", p.Total, TransactionDate = now, p.TransactionId
            }, Opt));
            foreach (var m in p.Lines.Keys.Select(k => Products[k]).Where(x => x.Type == "Membership"))
                p.Member.Memberships.Add(JsonSerializer.SerializeToNode(new { Organisation = Org(m.OrganisationId), Status = "Current", EffectiveDate = now, ExpiryDate = now.AddYears(1), Group = m.Name }));
            Baskets.Remove(p.SessionId);
        }
    }
}
