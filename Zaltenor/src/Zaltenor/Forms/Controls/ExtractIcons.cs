/*
 * Draws small vector icons for tree nodes and maps a path to one of them. GetAssociated classifies
 * the path with _Kind, and GetShellIcon packs kind and size into a cache key. _Draw renders a new
 * bitmap only on a cache miss, so callers share one Image per kind and size. The cache is locked,
 * so callers on any thread get the same instance; disposing a returned image would break it for
 * every other user.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Zaltenor.Mail;

namespace Zaltenor.Forms.Controls
{
	/// <summary>The icons ExtractIcons draws.</summary>
	public enum ShellIconIndex
	{
		Document,
		Folder,
		FolderOpen,
		StarredFolder,
		Drive,
		MailFile,
		MailContainer
	}

	/// <summary>
	/// Icons for tree nodes, by kind of path. They are drawn here (16 or 32 pixels) and cached, so
	/// the same kind always gives the same Image.
	/// </summary>
	public static class ExtractIcons
	{
		static readonly Dictionary<int, Image> _cache = new Dictionary<int, Image>();

		public static Image GetShellIcon(ShellIconIndex index)
		{
			return GetShellIcon(index, false);
		}

		public static Image GetShellIcon(ShellIconIndex index, bool large)
		{
			// Even keys are small icons and odd keys large; for example FolderOpen (2) large gives
			// 2 * 2 + 1 = 5, unique for each kind and size pair.
			int key = (int)index * 2 + (large ? 1 : 0);
			lock (_cache)
			{
				Image image;
				if (!_cache.TryGetValue(key, out image))
					_cache[key] = image = _Draw(index, large ? 32 : 16);
				return image;
			}
		}

		/// <summary>
		/// The icon for a path: a folder (open or closed), a drive root, a mail file, a mail container
		/// (a folder inside one is a folder), or a document; a shortcut shows its target's icon.
		/// </summary>
		public static Image GetAssociated(string path, bool large, bool open)
		{
			return GetShellIcon(_Kind(path, open), large);
		}

		/// <summary>
		/// The checks run in this order: a "file::folder" mail path is parsed first, before any
		/// disk lookup. Then directories, where a root such as "C:\" equals its own GetPathRoot and
		/// gets Drive, while "C:\Data" gets Folder. Then shortcuts, then mail files; anything else
		/// is a Document.
		/// </summary>
		static ShellIconIndex _Kind(string path, bool open)
		{
			if (string.IsNullOrEmpty(path))
				return ShellIconIndex.Document;
			MailContainerPath containerPath;
			if (MailContainerPath.TryParse(path, out containerPath))
				return open ? ShellIconIndex.FolderOpen : ShellIconIndex.Folder;
			if (Directory.Exists(path))
			{
				if (Path.GetPathRoot(path) == path)
					return ShellIconIndex.Drive;
				return open ? ShellIconIndex.FolderOpen : ShellIconIndex.Folder;
			}
			// The target is followed only when it is not itself a shortcut, so the recursion goes
			// at most one level deep. An unreadable shortcut falls through to the mail and
			// document checks below.
			if (string.Equals(Path.GetExtension(path), ShortcutFile.Extension, StringComparison.OrdinalIgnoreCase) && File.Exists(path))
			{
				try
				{
					string target = ShortcutFile.Open(path).TargetPath;
					if (!string.IsNullOrEmpty(target) && !string.Equals(Path.GetExtension(target), ShortcutFile.Extension, StringComparison.OrdinalIgnoreCase))
						return _Kind(target, open);
				}
				catch (IOException)
				{
				}
			}
			// Containers are tested before single mail files, so a path matching both gets the
			// container icon.
			if (Helper.IsMailContainer(path))
				return ShellIconIndex.MailContainer;
			if (Helper.IsMailFile(path))
				return ShellIconIndex.MailFile;
			return ShellIconIndex.Document;
		}

		static Image _Draw(ShellIconIndex index, int size)
		{
			Bitmap bmp = new Bitmap(size, size);
			// Shapes are drawn on a 16-unit grid; for 32 pixels s = 2 doubles every coordinate.
			float s = size / 16f;
			using (Graphics g = Graphics.FromImage(bmp))
			using (Pen pen = new Pen(Color.FromArgb(90, 70, 20), 1))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.ScaleTransform(s, s);
				switch (index)
				{
					case ShellIconIndex.Folder:
					case ShellIconIndex.FolderOpen:
					case ShellIconIndex.StarredFolder:
						_DrawFolder(g, pen, index == ShellIconIndex.FolderOpen);
						if (index == ShellIconIndex.StarredFolder)
							_DrawStar(g);
						break;
					case ShellIconIndex.Drive:
						g.FillRectangle(Brushes.Silver, 1, 5, 14, 7);
						g.DrawRectangle(Pens.DimGray, 1, 5, 14, 7);
						g.FillRectangle(Brushes.LimeGreen, 11, 9, 2, 1);
						break;
					case ShellIconIndex.MailFile:
					case ShellIconIndex.MailContainer:
						if (index == ShellIconIndex.MailContainer)
						{
							g.FillRectangle(Brushes.SteelBlue, 3, 1, 12, 9);
							g.DrawRectangle(Pens.MidnightBlue, 3, 1, 12, 9);
						}
						g.FillRectangle(Brushes.White, 1, 4, 13, 10);
						g.DrawRectangle(Pens.MidnightBlue, 1, 4, 13, 10);
						// The V from both top corners to the middle draws the envelope flap.
						g.DrawLines(Pens.MidnightBlue, new[] { new PointF(1, 4), new PointF(7.5f, 10), new PointF(14, 4) });
						break;
					default:
						g.FillPolygon(Brushes.White, new[] { new PointF(3, 1), new PointF(10, 1), new PointF(13, 4), new PointF(13, 15), new PointF(3, 15) });
						g.DrawPolygon(Pens.DimGray, new[] { new PointF(3, 1), new PointF(10, 1), new PointF(13, 4), new PointF(13, 15), new PointF(3, 15) });
						break;
				}
			}
			return bmp;
		}

		static void _DrawFolder(Graphics g, Pen pen, bool open)
		{
			using (Brush back = new SolidBrush(Color.FromArgb(230, 180, 60)))
			using (Brush front = new SolidBrush(Color.FromArgb(250, 210, 90)))
			{
				PointF[] body = { new PointF(1, 3), new PointF(6, 3), new PointF(7, 4.5f), new PointF(15, 4.5f), new PointF(15, 14), new PointF(1, 14) };
				g.FillPolygon(back, body);
				g.DrawPolygon(pen, body);
				// The open front is a slanted parallelogram shifted right; the closed one is a
				// rectangle over the lower body.
				PointF[] flap = open
					? new[] { new PointF(3, 7), new PointF(16, 7), new PointF(14, 14), new PointF(1, 14) }
					: new[] { new PointF(1, 6.5f), new PointF(15, 6.5f), new PointF(15, 14), new PointF(1, 14) };
				g.FillPolygon(front, flap);
				g.DrawPolygon(pen, flap);
			}
		}

		static void _DrawStar(Graphics g)
		{
			PointF[] star = new PointF[10];
			for (int i = 0; i < 10; i++)
			{
				// Ten points 36 degrees apart start straight up and alternate between outer radius
				// 4.5 and inner radius 1.9 around (11, 11). For i = 0 this gives (11, 6.5), so the
				// star sits in the lower right over the folder.
				double a = -Math.PI / 2 + i * Math.PI / 5;
				float r = i % 2 == 0 ? 4.5f : 1.9f;
				star[i] = new PointF(11 + (float)(r * Math.Cos(a)), 11 + (float)(r * Math.Sin(a)));
			}
			g.FillPolygon(Brushes.Gold, star);
			g.DrawPolygon(Pens.DarkGoldenrod, star);
		}
	}
}
