// The host's part: what iiko Front does around the plug-in once its licence check on
// PluginLicenseModuleId has passed. The check itself is the host's and is not rebuilt here.
using System;
using Resto.Front.Api;

PluginContext.Log = new HostLog(Console.Out);
PluginContext.Operations = new HostOperations(
    new Terminal { Id = Guid.NewGuid(), Name = "Касса 1" },
    new Terminal { Id = Guid.NewGuid(), Name = "Зал" },
    new Restaurant { Name = "Кафе", DepartmentCode = "001", CompanyName = "ООО Кафе", DepartmentId = Guid.NewGuid() });
var notifications = new HostNotifications();
PluginContext.Notifications = notifications;

var plugin = new Plugin.EntryPoint();
notifications.RaiseOrderChanged(new Order { Number = 101 });
notifications.RaiseOrderChanged(new Order { Number = 102 });
plugin.Dispose();
