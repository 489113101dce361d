/*
 * Groups one export: contractors keyed by string, documents, payments, and a configuration shared
 * by the whole export.
 */
using System;
using System.Collections.Generic;

namespace EksportDokument
{
    public class PzEksportModel
    {
        public Dictionary<String, PzKontrahentDO> Kontrahenci { get; set; }
        public List<PzDO> Dokumenty { get; set; }
        public List<PzZaplataModel> Zaplaty { get; set; }
        public PzConfigDO Config { get; set; }
    }
}
