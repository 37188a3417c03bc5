/*
 * Checks the colour and model statistic panels. IAddResult counts each vehicle of a result under a
 * key, and GetBindingData yields one row per key with its share of all counts. RePlace moves one
 * vehicle's count from one key to another by its id. The helpers build results from vehicles that
 * carry only a colour name and a model. Rows flattens a panel into key-to-share pairs so that a
 * whole panel is compared in one assertion.
 */
using System.Collections.Generic;
using System.Linq;
using GarlaVo.Controller.Statistic;
using GarlaVo.Model;
using GarlaVo.Model.Statistic;
using Xunit;

namespace GarlaVo.Tests
{
    /// <summary>
    /// The statistic panels as MainWindow feeds them: IAddResult per picture, RePlace per mark.
    /// </summary>
    public class StatisticControllerTests
    {
        // App.ErrKey; App itself does not load under Mono.
        const string ErrKey = "识别错误";

        /// <summary>
        /// A null colour name leaves Color null, the case tested below. The model defaults to name
        /// M, so the model panel always has a key.
        /// </summary>
        static RecVehicle Car(string colorName, RecModel recModel = null)
        {
            return new RecVehicle
            {
                Color = colorName == null ? null : new Color { ColorName = colorName },
                RecModel = recModel ?? new RecModel { ModelName = "M" }
            };
        }

        static Result ResultOf(params RecVehicle[] cars)
        {
            return new Result { RecVehicles = cars.ToList() };
        }

        /// <summary>
        /// ToDictionary throws on a duplicate key, so a panel with two rows for one key would also
        /// fail here.
        /// </summary>
        static Dictionary<string, string> Rows(StatisticViewModels rows)
        {
            return rows.ToDictionary(row => row.Key, row => row.Description);
        }

        [Fact]
        public void ColourPanelCountsEachResultOnceWithItsShares()
        {
            var controller = new ColorStatisticController();
            var result = ResultOf(Car("红"), Car("红"), Car("白"));

            controller.IAddResult("a.jpg", result);
            // Adding the same file a second time is ignored, so the counts stay 2 and 1.
            controller.IAddResult("a.jpg", result);

            // Shares are rounded to two decimals with trailing zeros dropped: 2 of 3 gives 66.67%,
            // and 1 of 3 gives 33.33%.
            Assert.Equal(new Dictionary<string, string> { { "红", "66.67%" }, { "白", "33.33%" } }, Rows(controller.GetBindingData()));
        }

        [Fact]
        public void VehicleWithoutColourStopsItsResultButKeepsThoseBefore()
        {
            var controller = new ColorStatisticController();

            // The second vehicle's null colour ends counting for this result. The first vehicle
            // stays counted and the third never is, so the panel shows 1 of 1, which is 100%.
            controller.IAddResult("a.jpg", ResultOf(Car("红"), Car(null), Car("白")));

            Assert.Equal(new Dictionary<string, string> { { "红", "100%" } }, Rows(controller.GetBindingData()));
        }

        [Fact]
        public void ModelKeyFallsBackToBrandSubBrandAndYear()
        {
            var controller = new CarTypeStatisticController();

            // The first model has no name, so its key is brand, sub-brand and year joined by
            // hyphens. The second model's name is used as it stands.
            controller.IAddResult("a.jpg", ResultOf(
                Car("红", new RecModel { MainBrand = "A", SubBrand = "B", ModelYear = "2015" }),
                Car("红", new RecModel { ModelName = "X" })));

            Assert.Equal(new Dictionary<string, string> { { "A-B-2015", "50%" }, { "X", "50%" } }, Rows(controller.GetBindingData()));
        }

        [Fact]
        public void MarkMovesOneCountAndDropsARowThatReachesZero()
        {
            var controller = new ColorStatisticController();
            controller.IAddResult("a.jpg", ResultOf(Car("红"), Car("红"), Car("白")));

            // Ids are the base name plus the vehicle index, so a_2 is the third car. This mark
            // leaves counts of 2, 0 and 1, and the emptied row disappears.
            controller.RePlace("白", ErrKey, "a_2");
            // Moving a_0 leaves 1 and 2 out of an unchanged total of 3.
            controller.RePlace("红", ErrKey, "a_0");

            Assert.Equal(new Dictionary<string, string> { { "红", "33.33%" }, { ErrKey, "66.67%" } }, Rows(controller.GetBindingData()));
        }

        [Fact]
        public void RepeatedMarkOrOldKeyWithoutRowChangesNothing()
        {
            var controller = new ColorStatisticController();
            controller.IAddResult("a.jpg", ResultOf(Car("红"), Car("红"), Car("白")));
            controller.RePlace("白", ErrKey, "a_2");

            // a_2 is already marked, so marking it again is ignored, even though the old key still
            // has a row.
            controller.RePlace("红", ErrKey, "a_2");
            // No row exists for this old key, so nothing moves and no row is created.
            controller.RePlace("黑", ErrKey, "a_0");

            Assert.Equal(new Dictionary<string, string> { { "红", "66.67%" }, { ErrKey, "33.33%" } }, Rows(controller.GetBindingData()));
        }

        [Fact]
        public void RemovingAnItemLowersTheTotalByOne()
        {
            var rows = new StatisticViewModels();
            rows.AddItem("红");
            rows.AddItem("红");
            rows.AddItem("白");

            // Removing one of the two counts leaves 1 and 1, and the total falls from 3 to 2, so
            // each share becomes 50%.
            rows.RemoveItem("红");

            Assert.Equal(new Dictionary<string, string> { { "红", "50%" }, { "白", "50%" } }, Rows(rows));
        }

        [Fact]
        public void ClearResultLetsTheSameResultBeCountedAgain()
        {
            var controller = new CarTypeStatisticController();
            var result = ResultOf(Car("红"));
            controller.IAddResult("a.jpg", result);

            // ClearResult empties the rows and forgets which files were counted, so adding the
            // same file again below is counted instead of ignored.
            controller.ClearResult();
            Assert.Empty(controller.GetBindingData());
            controller.IAddResult("a.jpg", result);

            Assert.Equal(new Dictionary<string, string> { { "M", "100%" } }, Rows(controller.GetBindingData()));
        }
    }
}
