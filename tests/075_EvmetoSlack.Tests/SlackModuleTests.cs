/*
 * Runs each Slack cmdlet against a local SlackServer that every test instance starts on a loopback
 * port, and sets SLACK_API_URL to that server's /api base. RunWith binds parameters through
 * CmdletHost's non-public Bind and builds a SlackClient from the token by reflection. It then
 * calls the cmdlet's ProcessRecord(ISlackClient) overload directly, so these runs skip the host
 * path that holds the licence check. Only the first test goes through CmdletHost.Invoke, and it
 * expects a LicensingException. Failures reported by the server come back as
 * RequestFailedException or RateLimitException, and the tests compare their messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmeto.Management.Common.Exception;
using Evmeto.Slack.Commands;
using Evmeto.Slack.Models;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using Slack.Stub;
using Xunit;

/// <summary>
/// Module 075 behind its licence check: each cmdlet binds its parameters as the host does, then runs the code it hands
/// to after the check (ProcessRecord with the SlackClient it builds) against the Slack stand-in on a free 127.0.0.1 port.
/// </summary>
public class SlackModuleTests : IDisposable
{
    /// <summary>
    /// The module assembly, searched both for cmdlet types and, by full name, for the internal
    /// SlackClient and ISlackClient types.
    /// </summary>
    static readonly Assembly Module = typeof(SlackCommand).Assembly;
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own server and its
    /// own channels, users and messages.
    /// </summary>
    readonly SlackServer _server = new SlackServer();

    public SlackModuleTests()
    {
        // Binding a listener to port 0 makes the OS pick a free port; the listener is stopped so
        // the server can take that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        // The variable is process-wide, so each new test instance overwrites it with its own
        // server's port.
        Environment.SetEnvironmentVariable("SLACK_API_URL", $"http://127.0.0.1:{port}/api");
    }

    /// <summary>
    /// xUnit calls Dispose after each test, which stops that test's server and frees its port.
    /// </summary>
    public void Dispose() => _server.Stop();

    // Binds as the host does, then runs the cmdlet's ProcessRecord(ISlackClient) with the client SlackCommand creates.
    List<object> Run(string name, params object[] pairs) => RunWith(_server.Token, name, pairs);

    /// <summary>
    /// Pairs alternate parameter name and value, for example ("Channel", "C1", "Text", "hi")
    /// becomes {Channel: C1, Text: hi}; an odd trailing item is dropped by the integer division,
    /// and a repeated name makes ToDictionary throw.
    /// </summary>
    List<object> RunWith(string token, string name, params object[] pairs)
    {
        var type = CmdletHost.Find(Module, name);
        var cmdlet = (SlackCommand)Activator.CreateInstance(type);
        var result = new CommandResult();
        cmdlet.CommandRuntime = result;
        var parameters = Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => (string)pairs[2 * i], i => pairs[2 * i + 1]);
        // Assigning through the indexer replaces any Connection passed in the pairs, so every run
        // uses this token with the key "key".
        parameters["Connection"] = new Hashtable { ["AuthToken"] = token, ["LicenseKey"] = "key" };
        typeof(CmdletHost).GetMethod("Bind", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { cmdlet, parameters });
        // The client is created from the same token the Connection carries; throwOnError true
        // makes a renamed type fail here rather than return null.
        var client = Activator.CreateInstance(Module.GetType("Evmeto.Slack.Client.Kernel.SlackClient", true), token);
        try
        {
            // Passing the exact parameter types picks the ProcessRecord overload that takes an
            // ISlackClient, not the parameterless one the host calls.
            type.GetMethod("ProcessRecord", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { Module.GetType("Evmeto.Slack.Client.ISlackClient", true) }, null)
                .Invoke(cmdlet, new[] { client });
        }
        catch (TargetInvocationException e)
        {
            // Rethrowing the inner exception keeps its own type and stack trace, so Assert.Throws
            // sees RequestFailedException rather than TargetInvocationException.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        // The objects the cmdlet wrote, in write order, as collected by the CommandResult set as
        // its runtime.
        return result.Output;
    }

    /// <summary>
    /// Reads a public property by reflection; a name the type lacks gives a null PropertyInfo and
    /// so a NullReferenceException.
    /// </summary>
    static object Get(object record, string name) => record.GetType().GetProperty(name).GetValue(record);

    /// <summary>
    /// Returns the posted message's Timestamp, which the other cmdlets take as the message's
    /// identifier; a null thread is still bound as a Thread parameter.
    /// </summary>
    string Post(string text, string thread = null) =>
        ((Message)Run("Send-SlackMessage", "Channel", _server.GeneralId, "Text", text, "Thread", thread).Single()).Timestamp;

    [Fact]
    public void WithoutLicenceTheHostRunEndsInTheRefusal()
    {
        // CmdletHost.Invoke runs the whole host path, so the licence check runs and refuses the
        // key "key".
        Assert.ThrowsAny<LicensingException>(() => CmdletHost.Invoke(CmdletHost.Find(Module, "Get-SlackTeam"),
            new Dictionary<string, object> { ["Connection"] = new Hashtable { ["AuthToken"] = _server.Token, ["LicenseKey"] = "key" } }));
    }

    [Fact]
    public void SendMessageWritesThePostedMessageAndThreadReplies()
    {
        var parent = (Message)Run("Send-SlackMessage", "Channel", _server.GeneralId, "Text", "hello").Single();
        var reply = (Message)Run("Send-SlackMessage", "Channel", _server.GeneralId, "Text", "re", "Thread", parent.Timestamp).Single();

        Assert.Equal(("hello", _server.UserId, _server.TeamId, "stand-in"), (parent.Text, parent.UserId, parent.TeamId, parent.BotProfile.Name));
        // A reply's Thread holds its parent's Timestamp, which is how the two are linked.
        Assert.Equal(parent.Timestamp, reply.Thread);
        // CreatedAt must fall within five seconds of now, so it is read as the time of posting.
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - parent.CreatedAt.ToUnixTimeSeconds(), 0, 5);
    }

    [Fact]
    public void GetMessageThreadWritesTheParentThenItsReplies()
    {
        var parent = Post("question");
        Post("first", parent);
        Post("second", parent);
        Post("elsewhere");

        // Only the parent and its two replies come back, parent first; "elsewhere" is in the
        // channel but outside the thread.
        var thread = Run("Get-SlackMessageThread", "ChannelId", _server.GeneralId, "Thread", parent).Cast<Message>();

        Assert.Equal(new[] { "question", "first", "second" }, thread.Select(m => m.Text));
    }

    [Fact]
    public void GetMessageWritesOnlyTheMessageAtEachTimestamp()
    {
        var first = Post("one");
        var second = Post("two");

        // Output follows the order the timestamps were asked for, and "1.000001", matching no
        // message, adds nothing instead of failing.
        var found = Run("Get-SlackMessage", "ChannelId", _server.GeneralId, "Timestamp", new[] { second, first, "1.000001" }).Cast<Message>();

        Assert.Equal(new[] { "two", "one" }, found.Select(m => m.Text));
    }

    [Fact]
    public void ChannelHistoryPagesNewestFirstUpToLimit()
    {
        // 130 posts, so a limit of 500 returns them all and a limit of 120 cuts the list short.
        for (var i = 0; i < 130; i++) Post("m" + i);

        var all = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "Limit", 500).Cast<Message>().ToList();
        var some = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "Limit", 120).Cast<Message>().ToList();

        Assert.Equal(130, all.Count);
        // Newest first: the last post, m129, comes out first and m0 last.
        Assert.Equal(("m129", "m0"), (all.First().Text, all.Last().Text));
        Assert.Equal(120, some.Count);
    }

    [Fact]
    public void ChannelHistoryKeepsItsBoundsOnLaterPages()
    {
        var ts = Enumerable.Range(0, 130).Select(i => Post("m" + i)).ToList();

        // Oldest ts[9] with Inclusive keeps m9 through m129, which is 130 − 9 = 121 messages, and
        // the bound must still hold for every page read after the first.
        var since = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "Oldest", ts[9], "Inclusive", true, "Limit", 500).Cast<Message>().ToList();

        Assert.Equal(121, since.Count);
        Assert.Equal(("m129", "m9"), (since.First().Text, since.Last().Text));
    }

    [Fact]
    public void ChannelHistoryByTimestampsAndByDates()
    {
        var a = Post("a");
        var b = Post("b");
        var c = Post("c");

        // Oldest a and Latest c without Inclusive leave only b; with Inclusive all three come
        // back, newest first.
        var between = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "Oldest", a, "Latest", c).Cast<Message>();
        var inclusive = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "Oldest", a, "Latest", c, "Inclusive", true).Cast<Message>();
        // After a minute from now matches nothing, while Before a minute from now matches all
        // three posts.
        var future = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "After", DateTimeOffset.UtcNow.AddMinutes(1));
        var past = Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId, "Before", DateTimeOffset.UtcNow.AddMinutes(1)).Cast<Message>();

        Assert.Equal(new[] { "b" }, between.Select(m => m.Text));
        Assert.Equal(new[] { "c", "b", "a" }, inclusive.Select(m => m.Text));
        Assert.Empty(future);
        Assert.Equal(new[] { "c", "b", "a" }, past.Select(m => m.Text));
    }

    [Fact]
    public void SetMessageUpdatesEachTimestampAndRemoveMessageDeletesThem()
    {
        var first = Post("draft 1");
        var second = Post("draft 2");

        // Set-SlackMessage writes back each timestamp it updated, in the order given.
        Assert.Equal(new object[] { first, second }, Run("Set-SlackMessage", "ChannelId", _server.GeneralId, "Text", "final", "Timestamp", new[] { first, second }));
        Assert.Equal(new[] { "final", "final" }, Run("Get-SlackMessage", "ChannelId", _server.GeneralId, "Timestamp", new[] { first, second }).Cast<Message>().Select(m => m.Text));

        // The removal uses TS here and Timestamp on the second call; the second fails because the
        // message is already gone.
        Assert.Equal(new object[] { first }, Run("Remove-SlackMessage", "ChannelId", _server.GeneralId, "TS", new[] { first }));
        Assert.Empty(Run("Get-SlackMessage", "ChannelId", _server.GeneralId, "Timestamp", new[] { first }));
        var e = Assert.Throws<RequestFailedException>(() => Run("Remove-SlackMessage", "ChannelId", _server.GeneralId, "Timestamp", new[] { first }));
        Assert.Equal("No message exists with the requested timestamp.", e.Message);
    }

    [Fact]
    public void EphemeralMessageReachesOnlyChannelMembers()
    {
        var ada = _server.AddUser("ada", "Ada Lovelace");
        // The private channel is created with only the module's own user as member, so Ada is not
        // in it.
        var secret = _server.AddChannel("secret", true, _server.UserId);

        // An ephemeral post writes back a seconds.microseconds timestamp, and the empty history
        // asserted below shows it never enters the channel.
        var ts = (string)Run("Send-SlackEphemeralMessage", "Channel", _server.GeneralId, "UserId", ada, "Text", "psst", "Emoji", ":wave:").Single();
        var e = Assert.Throws<RequestFailedException>(() => Run("Send-SlackEphemeralMessage", "Channel", secret, "UserId", ada, "Text", "psst"));

        Assert.Matches(@"^\d+\.\d{6}$", ts);
        Assert.Equal("Intended recipient is not in the specified channel.", e.Message);
        Assert.Empty(Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId));
    }

    [Fact]
    public void ScheduledMessageIsPostedWhenItsTimeComes()
    {
        // A two-second TimeSpan schedules the post; a DateTime an hour in the past is refused with
        // the server's message.
        var id = (string)Run("Send-SlackScheduledMessage", "Channel", _server.GeneralId, "Text", "later", "TimeSpan", TimeSpan.FromSeconds(2)).Single();
        var e = Assert.Throws<RequestFailedException>(() => Run("Send-SlackScheduledMessage", "Channel", _server.GeneralId, "Text", "late", "DateTime", DateTimeOffset.UtcNow.AddHours(-1)));

        Assert.StartsWith("Q", id);
        Assert.Equal("Value passed for post_time was in the past.", e.Message);
        Assert.Empty(Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId));
        // Sleeping 3.1 seconds, longer than the two-second delay, leaves time for the scheduled
        // post to appear in the history.
        System.Threading.Thread.Sleep(3100);
        Assert.Equal(new[] { "later" }, Run("Get-SlackChannelHistory", "ChannelId", _server.GeneralId).Cast<Message>().Select(m => m.Text));
    }

    [Fact]
    public void NewChannelCreatesItOnceAndGetChannelReadsIt()
    {
        var channel = (Channel)Run("New-SlackChannel", "Name", "ops", "Private", true).Single();
        // A second channel named ops is refused even though this request leaves out Private.
        var e = Assert.Throws<RequestFailedException>(() => Run("New-SlackChannel", "Name", "ops"));
        var info = (Channel)Run("Get-SlackChannel", "ChannelId", new[] { channel.ChannelId }).Single();

        Assert.Equal(("ops", true, _server.UserId), (channel.Name, channel.IsPrivate, channel.Creator));
        Assert.Equal("A channel cannot be created with the given name.", e.Message);
        Assert.Equal(("ops", true), (info.Name, info.IsPrivate));
    }

    [Fact]
    public void GetChannelListsTheTypesAskedPageByPageUpToLimit()
    {
        // 110 public channels plus general make 111; the private "hidden" channel is left out when
        // no MessageTypes are given.
        for (var i = 0; i < 110; i++) _server.AddChannel("c" + i, false, _server.UserId);
        var hidden = _server.AddChannel("hidden", true, _server.UserId);

        var all = Run("Get-SlackChannel", "Limit", 1000).Cast<Channel>().ToList();
        var limited = Run("Get-SlackChannel", "Limit", 105);
        var both = Run("Get-SlackChannel", "MessageTypes", new[] { "private_channel" }).Cast<Channel>();

        Assert.Equal(111, all.Count);
        Assert.DoesNotContain(all, c => c.ChannelId == hidden);
        Assert.Equal(105, limited.Count);
        Assert.Equal(new[] { hidden }, both.Select(c => c.ChannelId));
    }

    [Fact]
    public void GetChannelKeepsTypeAndArchiveFiltersOnLaterPages()
    {
        var open = new List<string> { _server.GeneralId };
        var secret = new List<string>();
        // 105 public and 105 private channels; the last public one is archived and taken out of
        // the expected active list.
        for (var i = 0; i < 105; i++)
        {
            open.Add(_server.AddChannel("c" + i, false, _server.UserId));
            secret.Add(_server.AddChannel("p" + i, true, _server.UserId));
        }
        var archived = open.Last();
        open.Remove(archived);
        Run("Close-SlackChannel", "ChannelId", new[] { archived });

        var privates = Run("Get-SlackChannel", "MessageTypes", new[] { "private_channel" }, "Limit", 1000).Cast<Channel>();
        var active = Run("Get-SlackChannel", "ExcludeArchived", true, "Limit", 1000).Cast<Channel>();

        // The ids must keep creation order across pages, and the type and archive filters must
        // hold on every page.
        Assert.Equal(secret, privates.Select(c => c.ChannelId));
        Assert.Equal(open, active.Select(c => c.ChannelId));
    }

    [Fact]
    public void CloseChannelArchivesByIdOrByObject()
    {
        var ops = (Channel)Run("New-SlackChannel", "Name", "ops").Single();
        var dev = _server.AddChannel("dev", false, _server.UserId);

        // Closing by object writes back the Channel object and closing by id writes back the id.
        Assert.Equal(new object[] { ops }, Run("Close-SlackChannel", "Channel", new[] { ops }));
        Assert.Equal(new object[] { dev }, Run("Close-SlackChannel", "ChannelId", new[] { dev }));

        var open = Run("Get-SlackChannel", "ExcludeArchived", true).Cast<Channel>().Select(c => c.Name);
        Assert.Equal(new[] { "general" }, open);
        Assert.True(((Channel)Run("Get-SlackChannel", "ChannelId", new[] { dev }).Single()).IsArchived);
    }

    [Fact]
    public void CloseChannelFailsWhenTheArchiveIsRefused()
    {
        var ops = (Channel)Run("New-SlackChannel", "Name", "ops").Single();
        Run("Close-SlackChannel", "ChannelId", new[] { ops.ChannelId });

        var again = Assert.Throws<RequestFailedException>(() => Run("Close-SlackChannel", "Channel", new[] { ops }));
        // Besides an already archived channel, the general channel can never be archived.
        var general = Assert.Throws<RequestFailedException>(() => Run("Close-SlackChannel", "ChannelId", new[] { _server.GeneralId }));
        Assert.Equal("Channel has already been archived.", again.Message);
        Assert.Equal("You cannot archive the general channel.", general.Message);
    }

    [Fact]
    public void DirectMessageOpensOnceAndClosesOnce()
    {
        var ada = _server.AddUser("ada", "Ada Lovelace");

        // Opening again, by user or by the channel id, writes back the same id; the first close
        // writes true and the second writes false.
        var id = (string)Run("Open-SlackDirectMessage", "UserId", new[] { ada }).Single();
        Assert.Equal(new object[] { id }, Run("Open-SlackDirectMessage", "UserId", new[] { ada }));
        Assert.Equal(new object[] { id }, Run("Open-SlackDirectMessage", "ChannelId", id));

        Assert.Equal(new object[] { true }, Run("Close-SlackDirectMessage", "ChannelId", id));
        Assert.Equal(new object[] { false }, Run("Close-SlackDirectMessage", "ChannelId", id));
        Assert.StartsWith("D", id);
    }

    [Fact]
    public void GetUserListsPagesOrReadsById()
    {
        // 120 users plus the module's own user make 121; each user gets a custom profile field
        // Xf01 with a Desk title and a value of B followed by its index.
        var ids = Enumerable.Range(0, 120).Select(i => _server.AddUser("u" + i, "User " + i,
            new JObject { ["Xf01"] = new JObject { ["title"] = "Desk", ["value"] = "B" + i } })).ToList();

        var all = Run("Get-SlackUser", "Limit", 500).Cast<User>().ToList();
        var ada = (User)Run("Get-SlackUser", "UserId", new[] { ids[7] }).Single();
        var e = Assert.Throws<RequestFailedException>(() => Run("Get-SlackUser", "UserId", new[] { "U404" }));

        Assert.Equal(121, all.Count);
        Assert.Equal(105, Run("Get-SlackUser", "Limit", 105).Count);
        // FirstName must read "User", the first word of the real name "User 7".
        Assert.Equal(("u7", "User 7", "User", _server.TeamId), (ada.Name, ada.RealName, ada.Profile.FirstName, ada.TeamId));
        Assert.Equal(("Desk", "B7"), (ada.Profile.Fields["Xf01"].Title, ada.Profile.Fields["Xf01"].Value));
        Assert.Equal("The user was not found.", e.Message);
    }

    [Fact]
    public void GetUserGroupLeavesDisabledGroupsOutUnlessAsked()
    {
        // The disabled group comes back only with IncludeDisabled, and it alone carries a
        // DeletedAt.
        _server.AddUserGroup("admins", "Administrators", _server.UserId);
        _server.AddUserGroup("old", "Old", _server.UserId, disabled: true);

        var enabled = Run("Get-SlackUserGroup", "TeamId", _server.TeamId).Cast<UserGroup>().ToList();
        var all = Run("Get-SlackUserGroup", "TeamId", _server.TeamId, "IncludeDisabled", true).Cast<UserGroup>().ToList();

        Assert.Equal(new[] { "admins" }, enabled.Select(g => g.Handle));
        Assert.Equal(new[] { "admins", "old" }, all.Select(g => g.Handle));
        Assert.Null(enabled[0].DeletedAt);
        Assert.NotNull(all[1].DeletedAt);
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - enabled[0].CreatedAt.Value.ToUnixTimeSeconds(), 0, 5);
    }

    [Fact]
    public void GetTeamReadsTheTokensTeamOrTheOnesNamed()
    {
        // With no TeamId the cmdlet reads the token's own team; an unknown id is refused with a
        // message that must not be empty.
        var own = Run("Get-SlackTeam").Single();
        var named = Run("Get-SlackTeam", "TeamId", new[] { _server.TeamId }).Single();
        var e = Assert.Throws<RequestFailedException>(() => Run("Get-SlackTeam", "TeamId", new[] { "T404" }));

        Assert.Equal((_server.TeamId, "Stand-in Workspace", "http://127.0.0.1/icon-34.png"), ((string)Get(own, "TeamId"), (string)Get(own, "Name"), (string)Get(own, "Icon34")));
        Assert.Equal(_server.TeamId, Get(named, "TeamId"));
        Assert.NotEmpty(e.Message);
    }

    [Fact]
    public void RefusedTokenRateLimitAndUnknownErrorsSurfaceAsExceptions()
    {
        // The wrong token is refused, and only the start of the message is checked.
        var refused = Assert.Throws<RequestFailedException>(() => RunWith("xoxb-wrong", "Get-SlackUser", "UserId", new[] { _server.UserId }));
        Assert.StartsWith("Some aspect of authentication cannot be validated.", refused.Message);

        // Opening a DM with the module's own user, or closing a DM on a public channel, is refused
        // with the server's message.
        var unknown = Assert.Throws<RequestFailedException>(() => Run("Open-SlackDirectMessage", "UserId", new[] { _server.UserId }));
        Assert.Equal("Cannot dm bot.", unknown.Message);
        var known = Assert.Throws<RequestFailedException>(() => Run("Close-SlackDirectMessage", "ChannelId", _server.GeneralId));
        Assert.Equal("This type of conversation cannot be used with this method.", known.Message);

        // With RateLimit set to 1 the first call passes and the second is refused, and its
        // RetryAfter must fall between 1 and 60.
        _server.RateLimit = 1;
        Run("Get-SlackUser", "UserId", new[] { _server.UserId });
        var limited = Assert.Throws<RateLimitException>(() => Run("Get-SlackUser", "UserId", new[] { _server.UserId }));
        Assert.InRange(limited.RetryAfter.Value, 1, 60);
    }
}
