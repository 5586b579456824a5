using System;
using System.Collections.Generic;
using System.Linq;
using Zaltenor.Mail;
using Zaltenor.MV.Detail;
using Zaltenor.MailDex.Lib.Readers;
using Zaltenor.MV.Mail;

namespace Zaltenor.MV.Detail {
  /// <summary>
  /// Stores headers and hands them out as IMailItem. A new MessageMailItem is built for each header
  /// on every enumeration or CopyTo. Add(IMailItem), Contains and Remove always throw
  /// NotSupportedException.
  /// </summary>
  public class MailCollection : ICollection<IMailItem> {
    public List< MailHeader > _headers = new List<MailHeader>( );

    public void Add( string path ) {
      // Paths and links are passed to the helper together with _headers, and the helper fills the
      // list.
      MailManagerReplacementHelper.CollectHeaders( new[] { path }, _headers );
    }

    public void Add( MailLink item ) {
      MailManagerReplacementHelper.CollectHeaders( new[] { item }, _headers );
    }

    public void Add( MailHeader item ) {
      _headers.Add( item );
    }

    public void AddRange( IEnumerable< string > paths ) {
      MailManagerReplacementHelper.CollectHeaders( paths, _headers );
    }

    public void AddRange( IEnumerable< MailLink > links ) {
      MailManagerReplacementHelper.CollectHeaders( links, _headers );
    }

    public void AddRange( IEnumerable< MailHeader > headers ) {
      _headers.AddRange( headers );
    }

    //
    // Summary:
    //     Adding mail items directly is not supported by this collection.
    public void Add(IMailItem item) {
      throw new NotSupportedException();
    }

    //
    // Summary:
    //     Removes all items from the collection.
    public void Clear() {
      _headers.Clear();
    }

    //
    // Summary:
    //     Looking up mail items is not supported by this collection.
    public bool Contains(IMailItem item) {
      throw new NotSupportedException();
    }

    //
    // Summary:
    //     Copies the elements of the collection to an System.Array, starting at a
    //     particular System.Array index.
    //
    // Parameters:
    //   array:
    //     The one-dimensional System.Array that is the destination of the elements copied
    //     from the collection. The System.Array must have zero-based indexing.
    //
    //   arrayIndex:
    //     The zero-based index in array at which copying begins.
    public void CopyTo(IMailItem[] array, int arrayIndex) {
      // There is no bounds check. The array needs room for Count items from arrayIndex on.
      // Otherwise IndexOutOfRangeException is thrown after a partial copy.
      for( int i = 0; i < _headers.Count; i++ ) {
        array[arrayIndex + i] = new MessageMailItem( _headers[i] );
      }
    }

    public void Sort( MailSortBy sortBy, MailSortOrder sortOrder) {
      MailComparer< MailHeader > comparer = new MailComparer< MailHeader >( sortBy, sortOrder );
      // List.Sort is not stable, so headers that compare equal may change order.
      _headers.Sort( comparer );
    }

    //
    // Summary:
    //     Gets the number of elements contained in the collection.
    public int Count {
      get { return _headers.Count; }
    }

    //
    // Summary:
    //     Gets a value indicating whether the collection is read-only.
    public bool IsReadOnly {
      get { return false; }
    }

    //
    // Summary:
    //     Removing mail items is not supported by this collection.
    public bool Remove(IMailItem item) {
      throw new NotSupportedException();
    }

    //
    // Summary:
    //     Returns an enumerator that iterates through the collection.
    //
    // Returns:
    //     A System.Collections.Generic.IEnumerator`1 that can be used to iterate through
    //     the collection.
    public IEnumerator<IMailItem> GetEnumerator() {
      return new Enumerator( this );
    }

    //
    // Summary:
    //     Returns an enumerator that iterates through a collection.
    //
    // Returns:
    //     An System.Collections.IEnumerator object that can be used to iterate through
    //     the collection.
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new Enumerator( this );
    }

    /// <summary>
    /// Reads _headers directly. Adding or clearing during enumeration is not detected, and the next
    /// MoveNext checks against the current Count.
    /// </summary>
    public class Enumerator : IEnumerator<IMailItem> {
      private int _index = -1;
      private MessageMailItem _item;
      private MailCollection _collection;
      private IReader _reader;

      internal Enumerator( MailCollection collection ) {
        _collection = collection;
      }

      /// <summary>
      /// The finalizer only runs Dispose, which clears references.
      /// </summary>
      ~Enumerator() {
        Dispose();
      }

      //
      // Summary:
      //     Gets the element in the collection at the current position of the enumerator.
      //
      // Returns:
      //     The element in the collection at the current position of the enumerator.
      public IMailItem Current {
        get { return _item; }
      }

      //
      // Summary:
      //     Releases the references held by the enumerator.
      public void Dispose() {
        // After Dispose, _collection is null, so a later MoveNext throws NullReferenceException.
        if( _collection != null ) {
          _collection = null;
          _item = null;
        }
      }

      //
      // Summary:
      //     Gets the current element in the collection.
      //
      // Returns:
      //     The current element in the collection.
      object System.Collections.IEnumerator.Current {
        get { return _item; }
      }

      //
      // Summary:
      //     Advances the enumerator to the next element of the collection.
      //
      // Returns:
      //     true if the enumerator was successfully advanced to the next element; false if
      //     the enumerator has passed the end of the collection.
      public bool MoveNext() {
        // Starts from -1, so the first call lands on index 0. Past the end it keeps returning
        // false, and Current keeps the last item.
        ++_index;
        if(_index >= _collection._headers.Count) {
          return false;
        } else {
          MailHeader hdr = _collection._headers[_index];

          if( _reader != null && _reader.FilePath != hdr.Filename ) {
            _reader.Close();
            _reader.Dispose();
            _reader = null;
            _reader = ReaderFactory.GetReader( hdr.Filename );
          }

          // Current is null before the first MoveNext and after Reset.
          _item = new MessageMailItem( hdr );

          return true;
        }
      }

      //
      // Summary:
      //     Sets the enumerator to its initial position, which is before the first element
      //     in the collection.
      public void Reset() {
        _index = -1;
        _item = null;
      }
    }
  }

  /// <summary>
  /// Returns 0 for a sortBy value not listed. Example: sizes 10 and 20 give -1 ascending and 1
  /// descending.
  /// </summary>
  class MailComparer< T > : IComparer< T > where T : MailHeader {
    private MailSortBy sortBy;
    private MailSortOrder sortOrder;
    public MailComparer( MailSortBy sortBy, MailSortOrder sortOrder ) {
      this.sortBy = sortBy;
      this.sortOrder = sortOrder;
    }

    public int Compare( T x, T y ) {
      int result = 0;
      string xString = string.Empty;
      string yString = string.Empty;
      switch( sortBy ) {
        case MailSortBy.From:
          // String CompareTo uses the current culture. A null From, Address, Subject, Filename or
          // InternalPath throws NullReferenceException.
          result = x.From.Address.CompareTo( y.From.Address );
          break;
        case MailSortBy.To:
          // Recipients are compared by their names joined with ";". For example, "Ann" sorts
          // before "Ann;Bob".
          xString = string.Join( ";", x.To.Select( a => a.Name ).ToArray() );
          yString = string.Join( ";", y.To.Select( a => a.Name ).ToArray() );
          result = xString.CompareTo( yString );
          break;
        case MailSortBy.CC:
          xString = string.Join( ";", x.CC.Select( a => a.Name ).ToArray() );
          yString = string.Join( ";", y.CC.Select( a => a.Name ).ToArray() );
          result = xString.CompareTo( yString );
          break;
        case MailSortBy.BCC:
          xString = string.Join( ";", x.BCC.Select( a => a.Name ).ToArray() );
          yString = string.Join( ";", y.BCC.Select( a => a.Name ).ToArray() );
          result = xString.CompareTo( yString );
          break;
        case MailSortBy.Subject:
          result = x.Subject.CompareTo( y.Subject );
          break;
        case MailSortBy.SubmitTime:
          if( x.SubmitTime < y.SubmitTime ){
            result = -1;
          } else if( x.SubmitTime > y.SubmitTime ){
            result = 1;
          }
          break;
        case MailSortBy.ReceivedTime:
          if( x.DeliveryTime < y.DeliveryTime ){
            result = -1;
          } else if( x.DeliveryTime > y.DeliveryTime ){
            result = 1;
          }
          break;
        case MailSortBy.HasAttachments:
          if( !x.HasAttachments && y.HasAttachments ){
            result = -1;
          } else if( x.HasAttachments && !y.HasAttachments ){
            result = 1;
          }
          break;
        case MailSortBy.Size:
          if( x.Size < y.Size ){
            result = -1;
          } else if( x.Size > y.Size ) {
            result = 1;
          }
          break;
        case MailSortBy.File:
          result = x.Filename.CompareTo( y.Filename );
          break;
        case MailSortBy.InternalPath:
          result = x.InternalPath.CompareTo( y.InternalPath );
          break;
        case MailSortBy.SourceFormat:
          // Compared by enum name text, not by numeric value.
          result = x.SourceFormat.ToString().CompareTo( y.SourceFormat.ToString() );
          break;
      }

      // Negating keeps ties at 0, so descending only reverses ordered pairs.
      if( sortOrder == MailSortOrder.Des ){
        result = -result;
      }
      return result;
    }
  }
}
