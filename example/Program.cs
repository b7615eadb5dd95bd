// Does the host program's part: sets the host context, creates the plugin, reports one order
// change for each order number given, then disposes the plugin.
using System;
using System.Linq;
using System.Reactive.Subjects;
using Plugin;
using Resto.Front.Api;

// One Host object serves as the log, operations and notification services. All three are set
// before EntryPoint is created, so the plugin finds them in PluginContext when it starts.
var host = new Host(args);
PluginContext.Log = host;
PluginContext.Operations = host;
PluginContext.Notifications = host;

var plugin = new EntryPoint();
// The first three arguments are the terminal name, restaurant name and department code. Every
// later one is parsed with int.Parse, so "Till Cafe D1 7 8" reports orders 7 and 8, and an
// argument that is not a number throws FormatException.
foreach (var number in args.Skip(3))
    host.Orders.OnNext(new Order { Number = int.Parse(number) });
// Subject.OnNext calls its observers synchronously, so every reported order has been handled
// before the plugin is disposed.
plugin.Dispose();

sealed class Host(string[] args) : ILog, IOperationService, INotificationService
{
    public readonly Subject<Order> Orders = new();

    public IObservable<Order> OrderChanged => Orders;

    /// <summary>
    /// Each call makes a new Guid, so the terminal Id differs from call to call.
    /// </summary>
    public Terminal GetHostTerminal() => args.Length > 0
        ? new Terminal { Id = Guid.NewGuid(), Name = args[0] }
        : throw new InvalidOperationException("The host cannot name its terminal.");

    public Restaurant GetHostRestaurant() => new() { Name = args[1], DepartmentCode = args[2] };

    public void Info(string message) => Console.WriteLine($"Info: {message}");

    public void Warn(string message) => Console.WriteLine($"Warn: {message}");

    public void Error(string message) => Console.WriteLine($"Error: {message}");

    public void Error(string message, Exception exception) => Console.WriteLine($"Error: {message} ({exception.Message})");
}
