/*
 * Places a fixed set of sound icons on a graph, each drawn as an image marker at a hard-coded X/Y
 * coordinate on a curve with no connecting line. The icon curve is built on the first Decorate and
 * kept, so later decorate cycles reuse the same Curve object. ExternalDecorate and
 * ExternalUnDecorate expose the protected add and remove steps to outside callers, and the
 * _appliedDecoration flag makes repeated calls of either one harmless.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using System.Drawing;

namespace Zenrovio.Inspire.Main
{
    internal class CommonSoundIconsGraphDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// True while the icon curve is in GraphControl.Curves.
        /// </summary>
        private bool _appliedDecoration = false;
        /// <summary>
        /// Built once and reused across decorate cycles; UnDecorate only detaches it.
        /// </summary>
        private Curve _iconCurve;

        public CommonSoundIconsGraphDecorator(IGraphingData graphingData, Hia.Audiology.Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl) : 
            base(graphingData, side, graphControl)
        {
        }

        public void ExternalDecorate()
        {
            Decorate();
        }

        public void ExternalUnDecorate()
        {
            UnDecorate();
        }

        protected override void Decorate()
        {
            if (_appliedDecoration)
            {
                return;
            }
            _appliedDecoration = true;

            if (_iconCurve == null)
            {
                _iconCurve = BuildIconCurve();
            }

            // Added without checking whether it is already there; the flag above is what prevents
            // duplicates.
            GraphControl.Curves.Add(_iconCurve);

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_appliedDecoration)
            {
                return;
            }

            // Searches by reference and removes only the first match, so the curve leaves the
            // graph even if its index has shifted.
            for (int index = 0; index < GraphControl.Curves.Count; index++)
            {
                if (GraphControl.Curves[index] == _iconCurve)
                {
                    GraphControl.Curves.RemoveAt(index);
                    break;
                }
            }

            // Cleared only after removal so a second UnDecorate call finds nothing to do.
            _appliedDecoration = false;
            
            base.UnDecorate();
        }

        /// <summary>
        /// Every icon shares one curve; X and Y are graph coordinates, for example the thunder icon
        /// sits at (3000, 20).
        /// </summary>
        private Curve BuildIconCurve()
        {
            Curve curve = new Curve();
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicClasInstBasi), 4000, 115);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicJazzInstBasi), 4000, 75);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicVoca), 1000, 105);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicFire), 2000, 30);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicFrog), 500, 80);            
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicKitc), 4000, 95);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicPhone), 1000, 115);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicTruc), 125, 100);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicWawe), 750, 70);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.MusicWomnScre), 250, 100);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.TypeEngineMotorcycl), 1000, 50);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.TypeThunder), 3000, 20);
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.TypeClap), 3000, 85);          
            AddSymbol(curve, ThemeManager.Instance.GetThemeImage(ThemeImage.TypeTelevision), 1000, 80);
            curve.CurveStyle.CurveType = CurveType.NoLineMarkerAtPoint;
            return curve;
        }

        /// <summary>
        /// A missing theme image gives a hidden marker instead of a broken one, so the remaining
        /// icons still draw; every marker is 30 by 30 whatever the image size.
        /// </summary>
        private void AddSymbol(Curve curve, Image image, int x, int y)
        {
            Symbol symbol = new Symbol();

            if (image == null)
            {
                symbol.SymbolStyle.SymbolType = SymbolType.NoMarkerShown;
            }
            else
            {
                symbol.SymbolStyle.SymbolType = SymbolType.Image;
            }

            symbol.SymbolStyle.Height = 30;
            symbol.SymbolStyle.Width = 30;
            symbol.SymbolStyle.Image = image;
            symbol.X = x;
            symbol.Y = y;
            symbol.Visible = true;

            curve.Symbols.Add(symbol);
        }
    }
}
