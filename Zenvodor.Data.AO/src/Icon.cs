/*
 * Wraps one icon image read from an icons table and keeps loaded icons in the database's Icons
 * cache, keyed by id. Load checks the cache before querying, the row constructor adds each new
 * icon to that cache, and Dispose removes it. Save makes a color range transparent in raw image
 * bytes, restacks 80-pixel-wide images, and stores the result as PNG. The overloads that take no
 * database use the manager's items database.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zenvodor.Data.AO
{
	public class Icon : IDisposable
	{
		private int id = -1;
		private Bitmap image = null;
		private Database db = null;
		private bool disposed = false;

		public Icon(SQLiteResult row, Database db)
		{
			id = Convert.ToInt32(row["_id"]);
			image = FromByteArray((byte[])row["bytes"]);
			this.db = db;
			// Registering here lets a later Load return this same object instead of querying
			// again.
			this.db.Icons.Add(id, this);
		}

		public Icon(int id, Byte[] bytes)
		{
			this.id = id;
			image = FromByteArray(bytes);
			// Icons built from raw bytes have no database, so they are not cached and Dispose does
			// not touch a cache.
			this.db = null;
		}

		public int Id { get { return id; } }
		/// <summary>
		/// Each read returns a new copy that the caller owns and must dispose, so this property
		/// never hands out the cached bitmap.
		/// </summary>
		public Bitmap Image { get { return (Bitmap)image.Clone(); } }

		public static Icon Load(int id)
		{
			return Load(id, DatabaseManager.ItemsDatabase);
		}
		public static Icon Load(int id, Database db)
		{
			if (db == null)
				throw new DatabaseException("Database not initialized.");

			if (db.Icons.Contains(id))
				return db.Icons[id];

			SQLiteResult row = db.QuerySingle("SELECT * FROM 'icons' WHERE _id='{0}' LIMIT 1", id.ToString());

			if (row.Count == 0)
				return null;

			return new Icon(row, db);
		}

		public static void Save(int id, byte[] bytes)
		{
			Save(id, bytes, DatabaseManager.ItemsDatabase);
		}
		public static void Save(int id, byte[] bytes, Database db)
		{
			if (db == null)
				throw new DatabaseException("Database not initialized.");

			Bitmap image = FromByteArray(bytes);
			FixImage(ref image);

			var args = new[] {
				new SQLiteArgument("_id", System.Data.DbType.Int32, id),
				new SQLiteArgument("bytes", System.Data.DbType.Binary, ToByteArray(image)) };
			// The bitmap is disposed once it is encoded, and only the PNG bytes are written.
			image.Dispose();
			db.Update("icons", args);
		}
		
		public static int Count()
		{
			return Count(DatabaseManager.ItemsDatabase);
		}
		public static int Count(Database db)
		{
			if (db == null)
				throw new DatabaseException("Database not initialized.");

			SQLiteResult row = db.QuerySingle("SELECT COUNT(_id) FROM 'icons'");
			if (row.Count != 0)
				return Convert.ToInt32(row["COUNT(_id)"]);
			else
				return 0;
		}

		public static Icon[] GetList(int start, int limit)
		{
			return GetList(start, limit, DatabaseManager.ItemsDatabase);
		}
		public static Icon[] GetList(int start, int limit, Database db)
		{
			if (db == null)
				throw new DatabaseException("Database not initialized.");
			
			List<Icon> icons = new List<Icon>();
			// SQLite reads LIMIT a, b as offset then count, so start 20 and limit 10 return the
			// 21st through 30th rows.
			SQLiteResults rows = db.Query("SELECT * FROM 'icons' LIMIT {0}, {1}", start.ToString(), limit.ToString());
			foreach (SQLiteResult row in rows)
			{
				// Pending window messages are pumped between rows so that a UI thread stays
				// responsive during a long load.
				Application.DoEvents();
				icons.Add(new Icon(row, db));
			}

			return icons.ToArray();
		}

		// Override some methods
		public override string ToString()
		{
			return string.Format("[AOIcon Id={0}, Image={1}]", id, image);
		}

		// IDisposable
		public void Dispose()
		{
			this.Dispose(true);
		}
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// The icon leaves the cache before its bitmap is released, which keeps a later
				// Load from returning a disposed icon.
				if (db != null)
					db.Icons.Remove(id);
				
				if (disposing && image != null)
					image.Dispose();

				disposed = true;
			}
		}
#region Helper methods
		private static Bitmap FromByteArray(byte[] bytes)
		{
			// The stream is left open: GDI+ reads from it for as long as the bitmap lives.
			MemoryStream stream = new MemoryStream(bytes);
			return (Bitmap)Bitmap.FromStream(stream);
		}
		private static byte[] ToByteArray(Bitmap image)
		{
			byte[] bytes = null;
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				bytes = stream.ToArray();
			}
			return bytes;
		}
		private static bool FixImage(ref System.Drawing.Bitmap image)
		{
			Icon.MakeTransparent(ref image);

			// An image 80 pixels wide is cut into two 40×24 halves, the left at x 0 and the right
			// at x 40. The halves are redrawn one above the other into a 40×48 bitmap, and other
			// widths pass through unchanged.
			if (image.Width == 80)
			{
				Rectangle halfArea = new Rectangle(0, 0, 40, 24);
				Bitmap leftHalf = image.Clone(halfArea, image.PixelFormat);

				halfArea.Offset(40, 0);
				Bitmap rightHalf = image.Clone(halfArea, image.PixelFormat);

				Bitmap stacked = new Bitmap(40, 48, image.PixelFormat);

				using (Graphics gfx = Graphics.FromImage(stacked))
				{
					// The rectangle moves back to the origin for the left half, then down 24 rows
					// for the right half.
					halfArea.Offset(-40, 0);
					gfx.DrawImageUnscaledAndClipped(leftHalf, halfArea);

					halfArea.Offset(0, 24);
					gfx.DrawImageUnscaledAndClipped(rightHalf, halfArea);
				}

				// The halves and the original image are released before the reference is replaced.
				leftHalf.Dispose();
				rightHalf.Dispose();
				image.Dispose();
				image = stacked;
			}

			return true;
		}
		private static void MakeTransparent(ref Bitmap image)
		{
			Size size = image.Size;
			Bitmap bitmap = null;
			Graphics graphics = null;
			Rectangle rc = new Rectangle(0, 0, size.Width, size.Height);

			try
			{
				// Drawing onto a fresh 32-bit ARGB canvas cleared to transparent gives the output
				// an alpha channel whatever the source format is.
				bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
				try
				{
					graphics = Graphics.FromImage(bitmap);
					graphics.Clear(Color.Transparent);

					// Convert color to transparent since AO does
					// not have transparency data for it's PNG icons.
					ImageAttributes ia = null;
					try
					{
						ia = new ImageAttributes();
						// A pixel is not drawn when its red, green and blue values each fall
						// within the given inclusive range, which leaves the transparent
						// background showing.
						ia.SetColorKey(Color.FromArgb(0, 250, 0), Color.FromArgb(7, 255, 7));

						graphics.DrawImage(
							image,
							rc,
							0,
							0,
							size.Width,
							size.Height,
							GraphicsUnit.Pixel,
							ia);
					}
					finally
					{
						if (ia != null)
							ia.Dispose();
					}
				}
				finally
				{
					// We are done with the graphics object now
					if (graphics != null)
						graphics.Dispose();
				}

				// The source is released only after drawing, and the result is a clone so that the
				// canvas can be disposed in the finally block.
				image.Dispose();
				image = bitmap.Clone(rc, PixelFormat.Format32bppArgb);
			}
			finally
			{
				if (bitmap != null)
					bitmap.Dispose();
			}

		}
#endregion
	}
}
