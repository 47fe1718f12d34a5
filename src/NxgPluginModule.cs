namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    using System.ComponentModel.Composition;
    using Autofac;
    using Design;
    using Engine;

    /// <summary>
    /// Class representing the plugins's Autofac module.
    /// </summary>
    [Export(typeof(IPluginModule))]
    internal class NxgPluginModule : Module, IPluginModule
    {
        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <remarks>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </remarks>
        /// <param name="builder">
        /// The builder through which components can be
        /// registered.
        /// </param>
        protected override void Load(ContainerBuilder builder)
        {
            // Plugin resolves these services through Lazy wrappers, so none of them is constructed
            // until it is first used.
            builder.RegisterType<RegistryLookup>().As<IRegistryLookup>().SingleInstance();
            builder.RegisterType<Discovery>().As<IDiscovery>().SingleInstance();
            builder.RegisterType<LabVIEWNXGApplication>().As<ILabVIEWNXGApplication>().SingleInstance();
            builder.RegisterType<ComInterop>().As<IComInterop>().SingleInstance();
            // Launcher content providers and dialogs are created anew on every resolve, so each
            // gets fresh state. All other registrations are shared for the container's lifetime.
            builder.RegisterType<LauncherContentProvider>().As<ILauncherContentProvider>().InstancePerDependency();
            // The presenter is a single shared instance, while each dialog it is given is new.
            builder.RegisterType<PublishExamplesToNXGPresenter>().As<IPublishExamplesToNXGPresenter>().SingleInstance();
            builder.RegisterType<PublishExamplesToNXGDialog>().As<IPublishExamplesToNXGDialog>().InstancePerDependency();
        }
    }
}
