namespace Summary {
    public partial class SummarySceneManager {
        /// <summary>
        /// Halfway through the opening animation, the summary menu (the run's stats) opens over it.
        /// </summary>
        private void onOpeningHalfway() {
            menu.openMenu();
        }
    }
}
