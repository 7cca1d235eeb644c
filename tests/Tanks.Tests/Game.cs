using System.Collections.Generic;
using System.Linq;
using Silverlight;
using Tanks;
using Xunit;

// The host and the game keep their timers and application in statics, so one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tanks.Tests
{
    /// <summary>
    /// Starts App through the host as the start does, and drives it with the start's commands.
    /// </summary>
    internal sealed class Game
    {
        public Game()
        {
            Host = new PluginHost(new App());
        }

        public PluginHost Host { get; private set; }

        public Page Page
        {
            get { return (Page)Host.RootVisual; }
        }

        public List<Tank> Tanks
        {
            get { return Page.canvasTanks.Children.Cast<Tank>().ToList(); }
        }

        /// <summary>
        /// What the fields' current-value lines show.
        /// </summary>
        public static string[] CurrentValues(params SettableInput[] inputs)
        {
            return inputs.Select(input => input.textBlockCurrentVal.Text).ToArray();
        }

        public void Run(params string[] lines)
        {
            foreach (string line in lines)
                Assert.Equal("", Host.Execute(line));
        }

        /// <summary>
        /// Fills the tank panel's fields (an empty one keeps its default) and clicks Create.
        /// </summary>
        public void CreateTank(string name = "", string bullets = "", string health = "", string x = "", string y = "", string angleSpeed = "")
        {
            Run("click buttonAddTank",
                "type settableInputTankName " + name,
                "type settableInputNumBullets " + bullets,
                "type settableInputMaxHealth " + health,
                "type settableInputXOffset " + x,
                "type settableInputYOffset " + y,
                "type settableInputAngleSpeed " + angleSpeed,
                "click buttonCreateNewTank");
        }
    }
}
