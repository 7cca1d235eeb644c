/*
 * Holds tanks in an ObservableCollection created once. With no setter, bound lists keep the same
 * instance and see every add and remove.
 */
using System.Collections.ObjectModel;

namespace Tanks
{
    public class TankCollection
    {
        private ObservableCollection<Tank> tanksCollection;

        public ObservableCollection<Tank> TanksCollection
        {
            get { return tanksCollection; }
        }

        public TankCollection()
        {
            tanksCollection = new ObservableCollection<Tank>();
        }
    }
}
