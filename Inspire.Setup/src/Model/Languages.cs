/*
 * Gives a plain list of Language entries its own collection type.
 */
using System.Collections.Generic;

namespace Inspire.Setup.Model
{
  class Languages : List<Language>
  {
  }
}
