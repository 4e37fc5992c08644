internal interface IPluginHost
{
    void AttachPlugin(PluginDescriptor plugin);

    void LoadPlugin(string path);
}
