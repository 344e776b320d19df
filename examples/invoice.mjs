// Reads examples/invoice.pdf: prints its page count and the text of its pages.
const file = "examples/invoice.pdf";
Console.WriteLine(`${file}: ${DocumentPdf.getPageCount(file)} pages`);
Console.WriteLine(DocumentPdf.getText(file));
