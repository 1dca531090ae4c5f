// Stand-in for the host program's plug-in API (iiko Front, Resto.Front.Api), which no registry serves:
// only the members the plug-in calls, and the host's side that the example and the tests set up.
// The host's licence check is not rebuilt: the attribute only holds its module id.
using System;
using System.IO;
using System.Reactive.Subjects;

namespace Resto.Front.Api
{
    /// <summary>
    /// Плагин, который загружает iiko.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// Сервисы iiko; их задает iiko до создания плагина.
    /// </summary>
    public static class PluginContext
    {
        public static HostLog Log { get; set; }

        public static HostOperations Operations { get; set; }

        public static HostNotifications Notifications { get; set; }
    }

    /// <summary>
    /// Лог iiko: по строке на запись.
    /// </summary>
    public sealed class HostLog
    {
        private readonly TextWriter writer;

        public HostLog(TextWriter writer)
        {
            this.writer = writer;
        }

        public void Error(string message) => writer.WriteLine("ERROR " + message);

        public void Error(string message, Exception exception) =>
            writer.WriteLine($"ERROR {message} {exception.GetType().Name}: {exception.Message}");

        public void Warn(string message) => writer.WriteLine("WARN " + message);

        public void Info(string message) => writer.WriteLine("INFO " + message);
    }

    /// <summary>
    /// Операции iiko: отдают то, что задал iiko, или null.
    /// </summary>
    public sealed class HostOperations
    {
        private readonly Terminal terminal;
        private readonly Terminal terminalsGroup;
        private readonly Restaurant restaurant;

        public HostOperations(Terminal terminal, Terminal terminalsGroup, Restaurant restaurant)
        {
            this.terminal = terminal;
            this.terminalsGroup = terminalsGroup;
            this.restaurant = restaurant;
        }

        public Terminal GetHostTerminal() => terminal;

        public Terminal GetHostTerminalsGroup() => terminalsGroup;

        public Restaurant GetHostRestaurant() => restaurant;
    }

    /// <summary>
    /// Терминал или группа терминалов.
    /// </summary>
    public sealed class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Ресторан.
    /// </summary>
    public sealed class Restaurant
    {
        public string Name { get; set; }

        public string DepartmentCode { get; set; }

        public string CompanyName { get; set; }

        public Guid DepartmentId { get; set; }
    }

    /// <summary>
    /// Уведомления iiko.
    /// </summary>
    public sealed class HostNotifications
    {
        private readonly Subject<Order> orderChanged = new Subject<Order>();

        public IObservable<Order> OrderChanged => orderChanged;

        public void RaiseOrderChanged(Order order) => orderChanged.OnNext(order);
    }

    /// <summary>
    /// Заказ.
    /// </summary>
    public sealed class Order
    {
        public int Number { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// ID модуля лицензии, который проверяет iiko.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
