<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the (X)HTML that the program shows (release notes, manuals, descriptions) into FlowDocument XAML.
     Text and inline elements that stand between blocks are gathered into Paragraphs. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation">
  <xsl:output method="xml" indent="no" omit-xml-declaration="yes"/>

  <xsl:param name="MakeStandAlone" select="'True'"/>
  <xsl:param name="MediaRootResolvingReplacementToken" select="''"/>
  <xsl:param name="FlowDirection" select="'LeftToRight'"/>
  <xsl:param name="Language" select="''"/>
  <xsl:param name="MediaRootPath" select="''"/>
  <xsl:param name="MakeCompleteDocument" select="'True'"/>
  <xsl:param name="FontFamilies" select="''"/>
  <xsl:param name="BaseFontSize" select="'12'"/>

  <xsl:variable name="blocks" select="'|html|body|div|section|article|header|footer|center|blockquote|p|h1|h2|h3|h4|h5|h6|pre|hr|ul|ol|li|table|thead|tbody|tfoot|tr|td|th|head|title|style|script|meta|link|'"/>
  <xsl:variable name="skipped" select="'|head|title|style|script|meta|link|'"/>

  <xsl:template match="/">
    <xsl:choose>
      <xsl:when test="$MakeCompleteDocument = 'True'">
        <FlowDocument>
          <xsl:call-template name="root-attributes"/>
          <xsl:call-template name="blocks"/>
        </FlowDocument>
      </xsl:when>
      <xsl:otherwise>
        <Section>
          <xsl:call-template name="root-attributes"/>
          <xsl:call-template name="blocks"/>
        </Section>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <xsl:template name="root-attributes">
    <xsl:attribute name="FlowDirection"><xsl:value-of select="$FlowDirection"/></xsl:attribute>
    <xsl:attribute name="FontSize"><xsl:value-of select="$BaseFontSize"/></xsl:attribute>
    <xsl:if test="$FontFamilies != ''">
      <xsl:attribute name="FontFamily"><xsl:value-of select="$FontFamilies"/></xsl:attribute>
    </xsl:if>
    <xsl:if test="$Language != ''">
      <xsl:attribute name="Language"><xsl:value-of select="$Language"/></xsl:attribute>
    </xsl:if>
  </xsl:template>

  <!-- Block content of the context node: block children in block mode, each run of inline children in one Paragraph. -->
  <xsl:template name="blocks">
    <xsl:for-each select="*|text()">
      <xsl:choose>
        <xsl:when test="self::*[contains($blocks, concat('|', local-name(), '|'))]">
          <xsl:apply-templates select="." mode="block"/>
        </xsl:when>
        <xsl:when test="(self::* or normalize-space(.) != '') and not(preceding-sibling::node()[self::* or (self::text() and normalize-space(.) != '')][1][not(self::*[contains($blocks, concat('|', local-name(), '|'))])])">
          <Paragraph>
            <xsl:apply-templates select="." mode="inline"/>
            <xsl:call-template name="run">
              <xsl:with-param name="node" select="following-sibling::node()[1]"/>
            </xsl:call-template>
          </Paragraph>
        </xsl:when>
      </xsl:choose>
    </xsl:for-each>
  </xsl:template>

  <xsl:template name="run">
    <xsl:param name="node"/>
    <xsl:if test="$node and not($node[self::*[contains($blocks, concat('|', local-name(), '|'))]])">
      <xsl:apply-templates select="$node" mode="inline"/>
      <xsl:call-template name="run">
        <xsl:with-param name="node" select="$node/following-sibling::node()[1]"/>
      </xsl:call-template>
    </xsl:if>
  </xsl:template>

  <!-- Block mode -->
  <xsl:template match="*" mode="block">
    <xsl:choose>
      <xsl:when test="contains($skipped, concat('|', local-name(), '|'))"/>
      <xsl:when test="local-name() = 'html' or local-name() = 'body'">
        <xsl:call-template name="blocks"/>
      </xsl:when>
      <xsl:when test="local-name() = 'p'">
        <Paragraph><xsl:apply-templates mode="inline"/></Paragraph>
      </xsl:when>
      <xsl:when test="string-length(local-name()) = 2 and starts-with(local-name(), 'h') and contains('123456', substring(local-name(), 2))">
        <xsl:variable name="level" select="number(substring(local-name(), 2))"/>
        <Paragraph FontWeight="Bold">
          <xsl:attribute name="FontSize">
            <xsl:value-of select="round($BaseFontSize * number(substring('2.00 1.50 1.17 1.00 0.83 0.67 ', ($level - 1) * 5 + 1, 4)) * 100) div 100"/>
          </xsl:attribute>
          <xsl:apply-templates mode="inline"/>
        </Paragraph>
      </xsl:when>
      <xsl:when test="local-name() = 'pre'">
        <Paragraph FontFamily="Courier New" xml:space="preserve"><xsl:apply-templates mode="inline"/></Paragraph>
      </xsl:when>
      <xsl:when test="local-name() = 'hr'">
        <Paragraph BorderBrush="Gray" BorderThickness="0,0,0,1"/>
      </xsl:when>
      <xsl:when test="local-name() = 'ul' or local-name() = 'ol'">
        <List>
          <xsl:attribute name="MarkerStyle">
            <xsl:choose>
              <xsl:when test="local-name() = 'ol'">Decimal</xsl:when>
              <xsl:otherwise>Disc</xsl:otherwise>
            </xsl:choose>
          </xsl:attribute>
          <xsl:for-each select="*[local-name() = 'li']">
            <ListItem><xsl:call-template name="blocks"/></ListItem>
          </xsl:for-each>
        </List>
      </xsl:when>
      <xsl:when test="local-name() = 'table'">
        <Table>
          <xsl:if test="*[local-name() = 'tr']">
            <TableRowGroup><xsl:apply-templates select="*[local-name() = 'tr']" mode="block"/></TableRowGroup>
          </xsl:if>
          <xsl:for-each select="*[local-name() = 'thead' or local-name() = 'tbody' or local-name() = 'tfoot']">
            <TableRowGroup><xsl:apply-templates select="*[local-name() = 'tr']" mode="block"/></TableRowGroup>
          </xsl:for-each>
        </Table>
      </xsl:when>
      <xsl:when test="local-name() = 'tr'">
        <TableRow>
          <xsl:for-each select="*[local-name() = 'td' or local-name() = 'th']">
            <TableCell>
              <xsl:if test="local-name() = 'th'"><xsl:attribute name="FontWeight">Bold</xsl:attribute></xsl:if>
              <xsl:call-template name="blocks"/>
            </TableCell>
          </xsl:for-each>
        </TableRow>
      </xsl:when>
      <xsl:when test="local-name() = 'blockquote'">
        <Section Margin="20,0,0,0"><xsl:call-template name="blocks"/></Section>
      </xsl:when>
      <xsl:otherwise>
        <Section><xsl:call-template name="blocks"/></Section>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- Inline mode -->
  <xsl:template match="text()" mode="inline">
    <xsl:value-of select="."/>
  </xsl:template>

  <!-- Blank text between two inline elements becomes one space in an attribute, since the loader ignores whitespace-only text. -->
  <xsl:template match="text()[normalize-space(.) = '' and preceding-sibling::* and not(ancestor::*[local-name() = 'pre'])]" mode="inline">
    <xsl:if test="following-sibling::*[1][not(contains($blocks, concat('|', local-name(), '|')))]">
      <Run Text=" "/>
    </xsl:if>
  </xsl:template>

  <xsl:template match="*" mode="inline">
    <xsl:choose>
      <xsl:when test="contains($skipped, concat('|', local-name(), '|'))"/>
      <xsl:when test="local-name() = 'b' or local-name() = 'strong'">
        <Bold><xsl:apply-templates mode="inline"/></Bold>
      </xsl:when>
      <xsl:when test="local-name() = 'i' or local-name() = 'em'">
        <Italic><xsl:apply-templates mode="inline"/></Italic>
      </xsl:when>
      <xsl:when test="local-name() = 'u'">
        <Underline><xsl:apply-templates mode="inline"/></Underline>
      </xsl:when>
      <xsl:when test="local-name() = 'br'">
        <LineBreak/>
      </xsl:when>
      <xsl:when test="local-name() = 'a' and normalize-space(@href) != ''">
        <Hyperlink NavigateUri="{normalize-space(@href)}"><xsl:apply-templates mode="inline"/></Hyperlink>
      </xsl:when>
      <xsl:when test="local-name() = 'img'">
        <InlineUIContainer>
          <Image Stretch="None">
            <xsl:attribute name="Source">
              <xsl:call-template name="media-path">
                <xsl:with-param name="src" select="normalize-space(@src)"/>
              </xsl:call-template>
            </xsl:attribute>
          </Image>
        </InlineUIContainer>
      </xsl:when>
      <xsl:otherwise>
        <Span><xsl:apply-templates mode="inline"/></Span>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- A relative media path is resolved against MediaRootPath (stand-alone XAML) or prefixed with the replacement token. -->
  <xsl:template name="media-path">
    <xsl:param name="src"/>
    <xsl:choose>
      <xsl:when test="contains($src, ':')">
        <xsl:value-of select="$src"/>
      </xsl:when>
      <xsl:when test="$MakeStandAlone != 'True'">
        <xsl:value-of select="concat($MediaRootResolvingReplacementToken, $src)"/>
      </xsl:when>
      <xsl:when test="$MediaRootPath != ''">
        <xsl:value-of select="$MediaRootPath"/>
        <xsl:variable name="last" select="substring($MediaRootPath, string-length($MediaRootPath))"/>
        <xsl:if test="$last != '\' and $last != '/'">/</xsl:if>
        <xsl:value-of select="$src"/>
      </xsl:when>
      <xsl:otherwise>
        <xsl:value-of select="$src"/>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
