/*
 * Drives the app started in the "LocalUnit" environment, which opens on a page of test scenarios,
 * and checks that scenarios for the document scanner, onboarding and PDF viewer each open their
 * page.
 */
using Xunit;

namespace belroRel.Tests
{
    public class ScreenTestModeTests
    {
        [Fact]
        public void TheScreenTestModeOpensAScenarioOfEachPageType()
        {
            using (var phone = new Phone(environment: "LocalUnit"))
            {
                phone.Shows("UnitTestsPage");

                phone.Tap("row 1 \"Document Scanner\"");
                phone.Tap("\"Multiple Photos Taken\"");
                phone.Shows("DocumentScannerPage");
                phone.Shows("button \"10 Pages >\"");
                phone.Tap("button \"Cancel\"");
                phone.Shows("== Document Scanner (UnitTestScenariosPage)");
                phone.Tap("\"Android\"");
                phone.Shows("activity CustomDocumentScannerActivity");
                // Two backs are needed here: the first leaves the scanner activity and the second
                // leaves the scenarios list, so the next tap lands on the top list.
                phone.Send("back");
                phone.Send("back");

                phone.Tap("\"Onboarding\"");
                phone.Tap("\"Non-Modal\"");
                phone.Shows("HELLO JILL!");
                phone.Send("back");
                phone.Send("back");

                // The label is matched as the screen spells it, "P DF Viewer", not "PDF Viewer".
                phone.Tap("\"P DF Viewer\"");
                phone.Tap("\"Clinical Guidelines\"");
                phone.Shows("PDFViewerPage");
                phone.Shows("PDF document: page 1 of 1");
            }
        }
    }
}
