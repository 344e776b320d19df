// Stand-in for the DevExpress PDF document model, on a PDFsharp document: pages, file attachments
// (the EmbeddedFiles name tree and the catalog's /AF array), XMP metadata and ZUGFeRD invoices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfRectangle = UglyToad.PdfPig.Core.PdfRectangle;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
    public class PdfDocument
    {
        internal PdfDocument(SharpDocument document)
        {
            Inner = document;
        }

        internal SharpDocument Inner { get; }

        public IList<PdfPage> Pages => Inner.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(page => new PdfPage(page)).ToList();

        public IEnumerable<PdfFileAttachment> FileAttachments
        {
            get
            {
                PdfArray names = EmbeddedFileNames(false);
                var attachments = new List<PdfFileAttachment>();
                // This stub reads only the /Names array at the root of the EmbeddedFiles name tree
                // and takes every second entry as a file specification. Attachments filed under
                // /Kids nodes are therefore not listed, whereas DevExpress reads the whole tree.
                for (int i = 1; names != null && i < names.Elements.Count; i += 2)
                {
                    attachments.Add(new PdfFileAttachment((PdfDictionary)names.Elements.GetObject(i)));
                }
                return attachments;
            }
        }

        /// <summary>
        /// The XMP metadata stream as text; empty when the document has none.
        /// </summary>
        public PdfMetadata Metadata => new PdfMetadata { Data = Encoding.UTF8.GetString(MetadataBytes ?? []) };

        /// <summary>
        /// PDFsharp's filters do not decode the Identity crypt filter of an unencrypted metadata
        /// stream in an encrypted file: it is dropped before reading.
        /// </summary>
        internal byte[] MetadataBytes
        {
            get
            {
                PdfDictionary metadata = Inner.Internals.Catalog.Elements.GetDictionary("/Metadata");
                if (metadata != null)
                {
                    Inner.SecurityHandler.ResetCryptFilter(metadata);
                }
                return metadata?.Stream?.UnfilteredValue;
            }
        }

        public void SetMetadata(string metadata)
        {
            PdfDictionary stream = NewObject("/Metadata", "/XML");
            stream.CreateStream(Encoding.UTF8.GetBytes(metadata));
            Inner.Internals.Catalog.Elements.SetReference("/Metadata", stream);
        }

        /// <summary>
        /// Embeds the invoice XML as its alternative representation under the file name of its
        /// version and writes XMP metadata naming file, version and conformance level.
        /// </summary>
        public void AttachZugferdInvoice(Stream invoice, PdfZugferdVersion version, PdfZugferdConformanceLevel conformanceLevel)
        {
            var (fileName, schema, versionText) = version switch
            {
                PdfZugferdVersion.Version1_0 => ("ZUGFeRD-invoice.xml", "urn:ferd:pdfa:CrossIndustryDocument:invoice:1p0#", "1.0"),
                PdfZugferdVersion.Version2_0_1 => ("zugferd-invoice.xml", "urn:zugferd:pdfa:CrossIndustryDocument:invoice:2p0#", "2.0.1"),
                PdfZugferdVersion.Version2_1 => ("factur-x.xml", "urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#", "2.1"),
                _ => ("factur-x.xml", "urn:factur-x:pdfa:CrossIndustryDocument:invoice:1p0#", "2.3.2")
            };
            string level = conformanceLevel switch
            {
                PdfZugferdConformanceLevel.BasicWL => "BASIC WL",
                PdfZugferdConformanceLevel.EN16931 => "EN 16931",
                _ => conformanceLevel.ToString().ToUpperInvariant()
            };
            var data = new MemoryStream();
            invoice.CopyTo(data);
            AddAttachment(new PdfFileAttachment
            {
                FileName = fileName,
                Description = "ZUGFeRD invoice",
                MimeType = "text/xml",
                CreationDate = DateTimeOffset.Now,
                ModificationDate = DateTimeOffset.Now,
                Data = data.ToArray(),
                Relationship = PdfAssociatedFileRelationship.Alternative
            });
            SetMetadata($"""
                <?xpacket begin="\uFEFF" id="W5M0MpCehiHzreSzNTczkc9d"?>
                <x:xmpmeta xmlns:x="adobe:ns:meta/">
                  <rdf:RDF xmlns:rdf="http://www.w3.org/1999/02/22-rdf-syntax-ns#">
                    <rdf:Description rdf:about="" xmlns:pdfaid="http://www.aiim.org/pdfa/ns/id/">
                      <pdfaid:part>3</pdfaid:part>
                      <pdfaid:conformance>B</pdfaid:conformance>
                    </rdf:Description>
                    <rdf:Description rdf:about="" xmlns:fx="{schema}">
                      <fx:DocumentType>INVOICE</fx:DocumentType>
                      <fx:DocumentFileName>{fileName}</fx:DocumentFileName>
                      <fx:Version>{versionText}</fx:Version>
                      <fx:ConformanceLevel>{level}</fx:ConformanceLevel>
                    </rdf:Description>
                  </rdf:RDF>
                </x:xmpmeta>
                <?xpacket end="w"?>
                """);
        }

        internal void AddAttachment(PdfFileAttachment attachment)
        {
            PdfDictionary file = NewObject("/EmbeddedFile", attachment.MimeType == null ? null : "/" + attachment.MimeType);
            var parameters = new PdfDictionary(Inner);
            parameters.Elements.SetInteger("/Size", attachment.Data.Length);
            if (attachment.CreationDate != null)
            {
                parameters.Elements.SetDateTime("/CreationDate", attachment.CreationDate.Value.LocalDateTime);
            }
            if (attachment.ModificationDate != null)
            {
                parameters.Elements.SetDateTime("/ModDate", attachment.ModificationDate.Value.LocalDateTime);
            }
            file.Elements["/Params"] = parameters;
            file.CreateStream(attachment.Data);

            PdfDictionary fileSpec = NewObject("/Filespec", null);
            fileSpec.Elements.SetString("/F", attachment.FileName);
            fileSpec.Elements.SetString("/UF", attachment.FileName);
            if (attachment.Description != null)
            {
                fileSpec.Elements.SetString("/Desc", attachment.Description);
            }
            fileSpec.Elements.SetName("/AFRelationship", "/" + attachment.Relationship);
            var embedded = new PdfDictionary(Inner);
            embedded.Elements.SetReference("/F", file);
            fileSpec.Elements["/EF"] = embedded;

            PdfArray names = EmbeddedFileNames(true);
            names.Elements.Add(new PdfString(attachment.FileName));
            names.Elements.Add(fileSpec.Reference);
            AssociatedFiles(true).Elements.Add(fileSpec.Reference);
            attachment.FileSpec = fileSpec;
        }

        internal bool DeleteAttachment(PdfFileAttachment attachment)
        {
            PdfArray names = EmbeddedFileNames(false);
            for (int i = 1; names != null && i < names.Elements.Count; i += 2)
            {
                if (names.Elements.GetObject(i) == attachment.FileSpec)
                {
                    names.Elements.RemoveAt(i);
                    names.Elements.RemoveAt(i - 1);
                    PdfArray associated = AssociatedFiles(false);
                    for (int j = associated?.Elements.Count - 1 ?? -1; j >= 0; j--)
                    {
                        if (associated.Elements.GetObject(j) == attachment.FileSpec)
                        {
                            associated.Elements.RemoveAt(j);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        private PdfDictionary NewObject(string type, string subtype)
        {
            var dictionary = new PdfDictionary(Inner);
            dictionary.Elements.SetName("/Type", type);
            if (subtype != null)
            {
                dictionary.Elements.SetName("/Subtype", subtype);
            }
            Inner.Internals.AddObject(dictionary);
            return dictionary;
        }

        private PdfArray EmbeddedFileNames(bool create)
        {
            PdfDictionary names = GetOrCreate<PdfDictionary>(Inner.Internals.Catalog, "/Names", create);
            PdfDictionary embeddedFiles = names == null ? null : GetOrCreate<PdfDictionary>(names, "/EmbeddedFiles", create);
            return embeddedFiles == null ? null : GetOrCreate<PdfArray>(embeddedFiles, "/Names", create);
        }

        private PdfArray AssociatedFiles(bool create) => GetOrCreate<PdfArray>(Inner.Internals.Catalog, "/AF", create);

        private T GetOrCreate<T>(PdfDictionary owner, string key, bool create) where T : PdfObject
        {
            T value = owner.Elements.GetObject(key) as T;
            if (value == null && create)
            {
                value = (T)Activator.CreateInstance(typeof(T), Inner);
                owner.Elements[key] = value;
            }
            return value;
        }
    }

    public class PdfPage
    {
        /// <summary>
        /// The stub page keeps only the effective crop box, copied once when the wrapper is made.
        /// The DevExpress page also carries the media box, rotation, annotations and more.
        /// </summary>
        internal PdfPage(PdfSharp.Pdf.PdfPage page)
        {
            PdfSharp.Pdf.PdfRectangle box = page.EffectiveCropBoxReadOnly;
            CropBox = new PdfRectangle(box.X1, box.Y1, box.X2, box.Y2);
        }

        public PdfRectangle CropBox { get; }
    }

    /// <summary>
    /// An area of a page; pages count from 1.
    /// </summary>
    public class PdfDocumentArea
    {
        public PdfDocumentArea(int pageNumber, PdfRectangle area)
        {
            PageNumber = pageNumber;
            Area = area;
        }

        public int PageNumber { get; }

        public PdfRectangle Area { get; }
    }

    public class PdfMetadata
    {
        public string Data { get; internal set; }
    }

    public class PdfFileAttachment
    {
        public PdfFileAttachment() { }

        internal PdfFileAttachment(PdfDictionary fileSpec)
        {
            FileSpec = fileSpec;
            FileName = fileSpec.Elements.GetString("/UF") is { Length: > 0 } unicodeName ? unicodeName : fileSpec.Elements.GetString("/F");
            Description = fileSpec.Elements.GetString("/Desc") is { Length: > 0 } description ? description : null;
            if (Enum.TryParse(fileSpec.Elements.GetName("/AFRelationship").TrimStart('/'), out PdfAssociatedFileRelationship relationship))
            {
                Relationship = relationship;
            }
            PdfDictionary file = fileSpec.Elements.GetDictionary("/EF")?.Elements.GetDictionary("/F");
            if (file != null)
            {
                MimeType = file.Elements.GetName("/Subtype") is { Length: > 1 } subtype ? subtype.Substring(1) : null;
                Data = file.Stream?.UnfilteredValue ?? [];
                PdfDictionary parameters = file.Elements.GetDictionary("/Params");
                CreationDate = GetDate(parameters, "/CreationDate");
                ModificationDate = GetDate(parameters, "/ModDate");
            }
        }

        internal PdfDictionary FileSpec { get; set; }

        public string FileName { get; set; }

        public string Description { get; set; }

        public string MimeType { get; set; }

        public DateTimeOffset? CreationDate { get; set; }

        public DateTimeOffset? ModificationDate { get; set; }

        public byte[] Data { get; set; }

        public PdfAssociatedFileRelationship Relationship { get; set; } = PdfAssociatedFileRelationship.Unspecified;

        private static DateTimeOffset? GetDate(PdfDictionary parameters, string key)
        {
            DateTime date = parameters?.Elements.GetDateTime(key, DateTime.MinValue) ?? DateTime.MinValue;
            return date == DateTime.MinValue ? null : new DateTimeOffset(date.ToLocalTime());
        }
    }
}
