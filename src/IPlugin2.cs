/*
 * What the host program knows of a plug-in, and the account that it loads the plug-in for.
 */
using System.Threading.Tasks;

namespace Obsalin
{
    public interface IPlugin2
    {
        string Name();
        FrmTemplate PluginForm();
        void Stop();
        void ResetCount();
        Task Start();
    }

    public class Account
    {
        public string Code { get; set; }
        public int Id { get; set; }
    }
}
