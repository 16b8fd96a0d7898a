using Tekla.Structures.Model;

namespace pelnovel
{
    public partial class RebarInfo
    {
        public partial class RebarGeometry
        {
            /// <summary>
            /// Takes the nominal size of the bar from the reinforcement.
            /// </summary>
            private void ReadReinforcementData(Reinforcement reinforcement)
            {
                this.RebarSize = reinforcement.Size;
            }
        }
    }
}
