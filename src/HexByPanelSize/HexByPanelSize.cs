/*
 * Cuts a rectangular boundary into a grid of panels and places support profiles between panel
 * columns. The width is split symmetrically and the height from its start into alternating fill
 * and gap segments, and every pairing of a width fill with a height fill becomes one Panel. Panels
 * are built in world XY from absolute intervals, with the normalized intervals passed along for
 * image lookup, then moved onto the boundary's plane. Each width gap yields one VerticalProfile at
 * its midpoint, and together they form the Support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using System.Threading.Tasks;

namespace CalviNix.HexByPanelSize
{
    public class HexByPanelSize
    {
        public Support Support { get; }
        public List<List<Panel>> Panels { get; } = new List<List<Panel>>();
        public HexByPanelSize(Rectangle3d boundary, double panelWidth, double panelHeight, double horizontalStep, double minCut, double gap, double offset, double gapBetweenCells, ImageCache image)
        {
            // Non-positive panel sizes are rejected here, before any division runs.
            if (panelWidth <= 0 || panelHeight <= 0)
            {
                throw new ArgumentException("Размеры панели должны быть положительными");
            }

            // Moving the plane origin to corner 0 makes panel coordinates, which start at 0 in
            // world XY, land on that corner after the transform below.
            boundary.RecenterPlane(boundary.Corner(0));
            Plane boundaryPlane = boundary.Plane;
            Transform t = Transform.PlaneToPlane(Plane.WorldXY, boundaryPlane);

            // Делим по ширине
            var horizontalSegs = DivideSymmetricallyBySize(boundary.Width, panelWidth, gap);

            // Делим по высоте
            var verticalSegs = DivideFromStartBySize(boundary.Height, panelHeight, gap);

            // Only fill segments become panel columns; gaps stay empty. With the symmetric split,
            // the two edge margins count as fills too.
            var horizontalFillSegs = horizontalSegs
                .Where(s => s.Type == SegmentType.Fill)
                .ToList();

            var verticalFillSegs = verticalSegs
                .Where(s => s.Type == SegmentType.Fill)
                .ToList();

            // For example, a width of 1000 with panel 300 and gap 10 gives fills 185, 300, 300 and
            // 185, so cols is 4.
            int cols = horizontalFillSegs.Count;
            int rows = verticalFillSegs.Count;

            // Временная матрица для панелей (по строкам)
            Panel[][] panelsArray = new Panel[rows][];

            // Параллельное создание панелей по строкам
            Parallel.For(0, rows, iY =>
            {
                // Each parallel iteration builds and stores only its own row index, so rows never
                // share a slot and keep their order.
                Panel[] row = new Panel[cols];

                var vSeg = verticalFillSegs[iY];

                for (int iX = 0; iX < cols; iX++)
                {
                    var uSeg = horizontalFillSegs[iX];

                    // The absolute interval sets the panel's size and position; the relative
                    // interval, a 0..1 fraction of the boundary, is what Hole maps to image
                    // pixels.
                    var uIntervalAbs = uSeg.Absolute;
                    var vIntervalAbs = vSeg.Absolute;

                    var uIntervalRel = uSeg.Relative;
                    var vIntervalRel = vSeg.Relative;

                    Rectangle3d panelRect = new Rectangle3d(Plane.WorldXY, uIntervalAbs, vIntervalAbs);
                    ParamIntervals paramIntervals = new ParamIntervals(uIntervalRel, vIntervalRel);

                    var panel = new Panel(panelRect, paramIntervals, horizontalStep, minCut, offset, gapBetweenCells, image);
                    // The panel is built in world XY and only then moved into the boundary plane.
                    panel.Transform(t);

                    row[iX] = panel;
                }

                panelsArray[iY] = row;
            });

            // Преобразуем в List<List<Panel>>
            Panels = panelsArray.Select(row => row.ToList()).ToList();

            // Создаём вертикальные профили (на гранях, как у вас)
            var borderHorSegs = horizontalSegs
                .Where(s => s.Type == SegmentType.Gap)
                .ToList();

            // Profiles sit at the middle of each width gap as a normalized parameter; for example,
            // the gap 185..195 of 1000 gives 0.19.
            var borderVerticalParamsRel = borderHorSegs.Select(s => s.Relative.Mid).ToList();
            var profiles = new List<VerticalProfile>();
            foreach (var rel in borderVerticalParamsRel)
            {
                // The point is on the boundary's starting edge (v = 0), at the normalized position
                // along the width.
                Point3d point = boundary.PointAt(rel, 0);
                // The profile plane's normal is X × (−Z), which is the boundary's Y axis.
                var vrtProfile = new VerticalProfile(new Plane(point, boundaryPlane.XAxis, -boundaryPlane.ZAxis), boundary.Height);
                profiles.Add(vrtProfile);
            }

            this.Support = new Support(profiles);
        }

        /// <summary>
        /// The split is margin, then gap and panel pairs, then a closing gap and an equal margin;
        /// the types alternate starting with Fill, so margins are fills and there is one more gap
        /// than full panels.
        /// </summary>
        public static List<IntervalSegment> DivideSymmetricallyBySize(
            double totalLength,
            double partLength,
            double gapLength)
        {
            // Если длина панели больше или равна длине всей области — возвращаем весь интервал как филл
            if (partLength >= totalLength)
                return new List<IntervalSegment> { new IntervalSegment(0, totalLength, totalLength, SegmentType.Fill) };

            // This check runs after the one above, so a non-positive total with a larger panel
            // still returns a single fill.
            if (totalLength <= 0 || partLength <= 0)
                return new List<IntervalSegment>();

            // Максимально возможное число панелей, которые помещаются с учётом симметричных отступов
            double fittedFloat = (totalLength - gapLength) / (partLength + gapLength);
            // This is the most panels that fit when a gap sits on each side of every panel.
            int maxFit = (int)Math.Floor(fittedFloat);
            maxFit = Math.Max(maxFit, 0);

            // number of full panels (with gaps) we need so symmetric margins <= partLength
            int minFull;
            // This is the fewest panels that keep each margin at or below one panel length. It
            // comes from solving (T − nP − (n+1)g)/2 ≤ P for n.
            double fullCountFloat = (totalLength - (2 * partLength + gapLength)) / (partLength + gapLength);
            if (fullCountFloat <= 0)
                minFull = 0;
            else
                minFull = (int)Math.Ceiling(fullCountFloat);

            // numberOfParts — число панелей, которых мы будем попытаться поставить
            int numberOfParts = Math.Min(Math.Max(minFull, 0), maxFit);

            // margin в этом случае — симметрично, но уже меньший (dv)
            double margin = (totalLength - numberOfParts * partLength - (numberOfParts + 1) * gapLength) / 2.0;

            // Если margin вне допустимых границ (либо меньше нуля, либо больше partLength),
            // то просто возвращаем весь интервал как филл, чтобы не возникали ошибки.
            if (margin < 0 || margin > partLength)
                return new List<IntervalSegment>() { new IntervalSegment(0, totalLength, totalLength, SegmentType.Fill) };

            // For T = 1000, P = 300 and g = 10, maxFit is 3 and minFull is 2, so the lengths are
            // 185, 10, 300, 10, 300, 10, 185, which sum to 1000.
            List<double> segments = new List<double>
            {
                margin
            };

            for (int i = 0; i < numberOfParts; i++)
            {
                segments.Add(gapLength);
                segments.Add(partLength);
            }

            segments.Add(gapLength);
            segments.Add(margin);

            var result = new List<IntervalSegment>();
            double start = 0;
            bool isFill = true;

            foreach (var len in segments)
            {
                var type = isFill ? SegmentType.Fill : SegmentType.Gap;
                result.Add(new IntervalSegment(start, start + len, totalLength, type));
                start += len;
                isFill = !isFill;
            }

            return result;
        }


        /// <summary>
        /// Panels are laid out from 0 and separated by gaps; only the end of the run receives a
        /// shorter piece.
        /// </summary>
        public static List<IntervalSegment> DivideFromStartBySize(
            double totalLength,
            double partLength,
            double gapLength)
        {
            List<double> segments = new List<double>();

            // When the length is degenerate or the panel is too long, the whole length becomes one
            // fill.
            if (partLength >= totalLength || totalLength <= 0 || partLength <= 0)
            {
                segments.Add(totalLength);
            }
            else
            {
                // Максимально возможное число панелей, которые помещаются от края до края
                int numberOfParts = (int)Math.Floor((totalLength + gapLength) / (partLength + gapLength));
                numberOfParts = Math.Max(numberOfParts, 1);

                double fittedLength = numberOfParts * partLength + (numberOfParts - 1) * gapLength;
                double remainder = totalLength - fittedLength;

                double minRequired = partLength / 2.0;

                // Если остаток меньше половины панели — последняя панель и остаток делятся на два равных филла
                if (remainder > 0 && remainder < minRequired)
                {
                    // A remainder below half a panel is merged with the last panel and then split
                    // in two around one gap. For T = 1000, P = 300 and g = 10 there are 3 panels,
                    // a remainder of 80 and halves of 185, giving 300, 10, 300, 10, 185, 10, 185.
                    double halfLength = (partLength + remainder - gapLength) / 2.0;

                    // This loop writes all panels except the last, which the two halves replace.
                    for (int i = 0; i < numberOfParts - 1; i++)
                    {
                        if (i > 0)
                            segments.Add(gapLength);
                        segments.Add(partLength);
                    }
                    if (numberOfParts - 1 > 0)
                        segments.Add(gapLength);

                    segments.Add(halfLength);
                    segments.Add(gapLength);
                    segments.Add(halfLength);
                }
                else
                {
                    // Обычное размещение целых панелей + фиксированный зазор + остаток как филл

                    for (int i = 0; i < numberOfParts; i++)
                    {
                        if (i > 0)
                            segments.Add(gapLength);
                        segments.Add(partLength);
                    }

                    // The leftover after one more gap becomes a tail fill. For T = 1000, P = 200
                    // and g = 10 there are 4 panels, a remainder of 170 and a tail of 160; a
                    // remainder no larger than a gap adds nothing.
                    double tail = remainder - gapLength;
                    if (tail > 0)
                    {
                        segments.Add(gapLength);
                        segments.Add(tail);
                    }
                }
            }

            // Превращение длин в IntervalSegment с относительными параметрами
            var result = new List<IntervalSegment>();
            double currentPos = 0;
            bool isFill = true;

            // Если totalLength == 0 - Avoid division by zero
            double totalLengthSafe = totalLength > 0 ? totalLength : 1;

            // The lengths alternate between Fill and Gap starting with Fill, so their order must
            // match the order in which they were added above.
            foreach (var len in segments)
            {
                var type = isFill ? SegmentType.Fill : SegmentType.Gap;
                result.Add(new IntervalSegment(currentPos, currentPos + len, totalLengthSafe, type));
                currentPos += len;
                isFill = !isFill;
            }

            // Удаляем последний зазор, если он есть - сделано, чтобы не было зазора в конце
            if (result.Count > 0 && result[result.Count - 1].Type == SegmentType.Gap)
            {
                result.RemoveAt(result.Count - 1);
            }

            return result;
        }

    }
}
